-- KraCreateTradingAccAll: the procedure of the trading-account page (KRA_KraCreateTradinAcc), on PostgreSQL.
-- An application can get an account when it is approved three times (KYCMain_AuthUser3 set), is of one of
-- the user's companies (p_company: the session's userCompanyHierarchy, quoted ids separated by commas) and
-- has no account yet (KYCMain_ContactID empty).
-- UCCs follow GS_UCCPATTERN (segment 998) in config_Globalsettings: the value's trailing zeros give the
-- width of the number, what comes before them the prefix ('KL00000' -> KL00001, KL00002, ...); the next
-- number is one more than the highest already used as cnt_ucc, crg_tcode or an application's KYCMain_UCC.
-- Modes (p_mode, any case):
--   S          those applications entered in the date range (KYCMain_CreateDateTime).
--   Next       those of the ids p_ids (comma list; "0" when none), ClientCode = the UCC each will get.
--   Systemucc  one row, one column: the next system UCC (p_ids holds the application's id).
--   Generated  p_ids holds a UCC typed by hand for the application p_kycid: it is kept as its KYCMain_UCC
--              (the page has already refused a UCC in use); returns that application's row (none if it
--              cannot get an account).
--   create     for each of p_ids not in p_output (the rows deselected after Next): a client contact
--              (tbl_master_contact with cnt_ucc) and its trading code (tbl_master_contactExchange.crg_tcode)
--              with the typed UCC or else the next system one. From the application, where it holds them:
--              the tax status (cnt_taxStatusId its code, cnt_taxStatus its name as the registration form
--              lists it), the correspondence and permanent addresses (tbl_master_address of those types),
--              the mobile (tbl_master_phonefax, type Mobile) and the e-mail (tbl_master_email), which
--              KRA_Fetch_RegistrationForm reads for a copy under Existing client. The application is linked
--              to them (KYCMain_ContactID, KYCMain_UCC). A UCC found in use meanwhile is skipped. Returns the rows
--              of the accounts made, ClientCode = their UCC.
-- Columns (all row modes): SystemUCC, ManualUCC, kycmain_id, FormNo, ClientName, ClientCode, PAN,
-- ClientType, Branch, Company, AuthDate, partner. The grid puts its selection column between ManualUCC and
-- kycmain_id, so grid column n is result column n for 0-1 and n-1 from 3 on (6 ClientCode, 8-12 ClientType..partner).
create or replace function kracreatetradingaccall(
  p_fromdate     text default null,
  p_todate       text default null,
  p_ids          text default null,
  p_mode         text default null,
  p_authorizefor text default null,
  p_userid       text default null,
  p_company      text default null,
  p_output       text default null,
  p_kycid        text default null)
returns setof refcursor language plpgsql as $$
declare
  c1        refcursor;
  v_mode    text := lower(trim(coalesce(p_mode, '')));
  v_from    date := nullif(trim(p_fromdate), '')::timestamp::date;
  v_to      date := nullif(trim(p_todate), '')::timestamp::date;
  v_user    int  := case when trim(p_userid) ~ '^[0-9]+$' then trim(p_userid)::int end;
  v_company text[] := kra_companies(p_company);
  v_ids     int[] := kra_ids(p_ids);
  v_skip    int[] := kra_ids(p_output);
  v_pattern text;
  v_prefix  text;
  v_width   int;
  v_next    bigint;
  v_made    int[] := '{}';
  v_rec     record;
  v_ucc     text;
  v_cnt     text;
begin
  select trim(coalesce(GlobalSettings_Value, '')) into v_pattern
    from config_Globalsettings
   where GlobalSettings_SegmentID = 998 and GlobalSettings_Name = 'GS_UCCPATTERN'
   order by GlobalSettings_ID limit 1;
  v_prefix := substring(coalesce(v_pattern, '') from '^(.*?)0*$');
  v_width  := length(coalesce(v_pattern, '')) - length(v_prefix);

  if v_mode = 'generated' then
    update Master_KYCMain
       set KYCMain_UCC = trim(p_ids)
     where KYCMain_ID = case when trim(p_kycid) ~ '^[0-9]{1,9}$' then trim(p_kycid)::int end
       and nullif(trim(p_ids), '') is not null
       and KYCMain_AuthUser3 is not null
       and nullif(trim(KYCMain_ContactID), '') is null
       and KYCMain_CompanyID = any(v_company);
    if found then
      v_ids := array[trim(p_kycid)::int];
    else
      v_ids := '{}';
    end if;

  elsif v_mode = 'create' then
    for v_rec in
      select k.* from Master_KYCMain k
       where k.KYCMain_ID = any(v_ids)
         and not k.KYCMain_ID = any(v_skip)
         and k.KYCMain_AuthUser3 is not null
         and nullif(trim(k.KYCMain_ContactID), '') is null
         and k.KYCMain_CompanyID = any(v_company)
       order by k.KYCMain_ID
       for update
    loop
      v_ucc := nullif(trim(v_rec.KYCMain_UCC), '');
      if v_ucc is null then
        select coalesce(max(substr(u, length(v_prefix) + 1)::bigint), 0) + 1 into v_next
          from (select cnt_ucc u from tbl_master_contact
                union all select crg_tcode from tbl_master_contactExchange
                union all select KYCMain_UCC from Master_KYCMain) s
         where left(u, length(v_prefix)) = v_prefix and substr(u, length(v_prefix) + 1) ~ '^[0-9]{1,18}$';
        v_ucc := v_prefix || case when length(v_next::text) < v_width then lpad(v_next::text, v_width, '0') else v_next::text end;
      end if;
      continue when exists (select 1 from tbl_master_contact where cnt_ucc = v_ucc)
                 or exists (select 1 from tbl_master_contactExchange where crg_tcode = v_ucc);
      select 'CLA' || lpad((coalesce(max(substr(cnt_internalId, 4)::bigint), 0) + 1)::text, 7, '0') into v_cnt
        from tbl_master_contact
       where cnt_internalId like 'CLA%' and substr(cnt_internalId, 4) ~ '^[0-9]{1,17}$';
      insert into tbl_master_contact (cnt_internalId, cnt_contactType, cnt_firstName, cnt_middleName, cnt_lastName,
          cnt_ucc, cnt_branchid, cnt_companyId, cnt_clientType, cnt_dob, cnt_sex, cnt_maritalStatus, cnt_fatherName,
          cnt_pan, cnt_profession, cnt_annualIncome, cnt_kycMainId, CreateUser, cnt_taxStatus, cnt_taxStatusId)
      values (v_cnt, 'CL', v_rec.KYCMain_FirstName, v_rec.KYCMain_MiddleName, v_rec.KYCMain_LastName,
          v_ucc, v_rec.KYCMain_BranchID, v_rec.KYCMain_CompanyID, v_rec.KYCMain_ClientType, v_rec.KYCMain_DOB,
          v_rec.KYCMain_Gender, v_rec.KYCMain_MaritalStatus, v_rec.KYCMain_FatherSpouseName, v_rec.KYCMain_PAN,
          case when trim(v_rec.KYCMain_Occupation) ~ '^[0-9]{1,9}$' then trim(v_rec.KYCMain_Occupation)::int end,
          case when trim(v_rec.KYCMain_GAIncome) ~ '^[0-9]{1,9}$' then trim(v_rec.KYCMain_GAIncome)::int end,
          v_rec.KYCMain_ID, v_user,
          (select s.name
             from (values ('1', 'Resident Individual'), ('29', 'Non Resident'), ('46', 'Foreign National'),
                          ('01', 'Individual'), ('47', 'Private Limited Co'), ('48', 'Public Ltd. Co.'),
                          ('17', 'Body Corporate'), ('2', 'Partnership'), ('18', 'Trust'), ('50', 'Charities'),
                          ('45', 'NGO''s'), ('19', 'FI'), ('20', 'FII'), ('21', 'HUF'), ('22', 'AOP'), ('23', 'Bank'),
                          ('24', 'Government Body'), ('25', 'Non-Government Organization'),
                          ('26', 'Defense Establishment'), ('27', 'BOI'), ('28', 'Society'), ('49', 'LLP'),
                          ('4', 'Others'), ('3', 'Company'), ('A', 'Sole Proprietorship'), ('B', 'Partnership'),
                          ('C', 'HUF'), ('D', 'Private Limited Company'), ('E', 'Public Limited Company'),
                          ('F', 'Society'), ('G', 'AOP/BOI'), ('H', 'Trust'), ('I', 'Liquidator'),
                          ('J', 'Limited Liability Partnership'), ('K', 'Artificial Juridical Person'),
                          ('X', 'Not Categorised'), ('Z', 'Other')) s(code, name)
            where s.code = trim(v_rec.KYCMain_TaxStatus)),
          nullif(trim(v_rec.KYCMain_TaxStatus), ''));
      insert into tbl_master_address (add_cntId, add_addressType, add_address1, add_address2, add_address3,
          add_city, add_state, add_country, add_pin)
      select v_cnt, a.* from (values
          ('Correspondence', v_rec.KYCMain_CAddress1, v_rec.KYCMain_CAddress2, v_rec.KYCMain_CAddress3,
           v_rec.KYCMain_CCity, v_rec.KYCMain_CState, v_rec.KYCMain_CCountry, v_rec.KYCMain_CPin),
          ('Permanent', v_rec.KYCMain_PAddress1, v_rec.KYCMain_PAddress2, v_rec.KYCMain_PAddress3,
           v_rec.KYCMain_PCity, v_rec.KYCMain_PState, v_rec.KYCMain_PCountry, v_rec.KYCMain_PPin)) a(kind, line1, line2, line3, city, state, country, pin)
       where trim(concat(a.line1, a.line2, a.line3, a.pin)) <> '';
      insert into tbl_master_phonefax (phf_cntId, phf_type, phf_phoneNumber)
      select v_cnt, 'Mobile', trim(v_rec.KYCMain_Mobile) where trim(v_rec.KYCMain_Mobile) <> '';
      insert into tbl_master_email (eml_cntId, eml_email)
      select v_cnt, trim(v_rec.KYCMain_EmailID) where trim(v_rec.KYCMain_EmailID) <> '';
      insert into tbl_master_contactExchange (crg_cntid, crg_tcode, crg_company, crg_regisDate, CreateUser)
      values (v_cnt, v_ucc, v_rec.KYCMain_CompanyID, localtimestamp, v_user);
      update Master_KYCMain
         set KYCMain_ContactID = v_cnt, KYCMain_UCC = v_ucc,
             KYCMain_TradingAccDateTime = localtimestamp, KYCMain_TradingAccUser = v_user
       where KYCMain_ID = v_rec.KYCMain_ID;
      v_made := v_made || v_rec.KYCMain_ID;
    end loop;
  end if;

  -- The next system number, after whatever this call assigned.
  select coalesce(max(substr(u, length(v_prefix) + 1)::bigint), 0) + 1 into v_next
    from (select cnt_ucc u from tbl_master_contact
          union all select crg_tcode from tbl_master_contactExchange
          union all select KYCMain_UCC from Master_KYCMain) s
   where left(u, length(v_prefix)) = v_prefix and substr(u, length(v_prefix) + 1) ~ '^[0-9]{1,18}$';

  if v_mode = 'systemucc' then
    open c1 for
      select v_prefix || case when length(v_next::text) < v_width then lpad(v_next::text, v_width, '0') else v_next::text end
             as "SystemUCC";
    return next c1;

  elsif v_mode in ('s', 'next', 'generated', 'create') then
    open c1 for
      with r as (
        select k.*,
               nullif(trim(k.KYCMain_UCC), '') as typed,
               v_next - 1 + count(*) filter (where nullif(trim(k.KYCMain_UCC), '') is null)
                              over (order by k.KYCMain_ID) as n
          from Master_KYCMain k
         where (v_mode = 'create' and k.KYCMain_ID = any(v_made))
            or (v_mode <> 'create'
                and k.KYCMain_AuthUser3 is not null
                and nullif(trim(k.KYCMain_ContactID), '') is null
                and k.KYCMain_CompanyID = any(v_company)
                and (k.KYCMain_ID = any(v_ids)
                     or (v_mode = 's'
                         and (v_from is null or k.KYCMain_CreateDateTime >= v_from)
                         and (v_to is null or k.KYCMain_CreateDateTime < v_to + 1)))))
      select coalesce(r.typed, v_prefix || case when length(r.n::text) < v_width then lpad(r.n::text, v_width, '0')
                                                else r.n::text end)             as "SystemUCC",
             coalesce(r.typed, 'Enter UCC')                                    as "ManualUCC",
             r.KYCMain_ID                                                      as "kycmain_id",
             r.KYCMain_DocNo                                                   as "FormNo",
             trim(concat_ws(' ', nullif(r.KYCMain_FirstName, ''), nullif(r.KYCMain_MiddleName, ''),
                                 nullif(r.KYCMain_LastName, '')))             as "ClientName",
             case when v_mode = 's' then r.typed
                  else coalesce(r.typed, v_prefix || case when length(r.n::text) < v_width
                                                          then lpad(r.n::text, v_width, '0') else r.n::text end)
             end                                                               as "ClientCode",
             r.KYCMain_PAN                                                     as "PAN",
             case r.KYCMain_ClientType when 'I' then 'Individual' when 'N' then 'Non Individual'
                  else r.KYCMain_ClientType end                                as "ClientType",
             b.branch_description                                              as "Branch",
             c.cmp_Name                                                        as "Company",
             to_char(r.KYCMain_AuthDateTime3, 'DD-MM-YYYY HH24:MI')            as "AuthDate",
             case when r.KYCMain_ClientType = 'N' then 'Yes' else 'No' end     as "partner"
        from r
        left join tbl_master_branch b on b.branch_id = r.KYCMain_BranchID
        left join tbl_master_company c on c.cmp_internalid = r.KYCMain_CompanyID
       order by r.KYCMain_ID;
    return next c1;
  end if;
end $$;
