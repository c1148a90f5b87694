-- KraAuthentication: the procedure of the authorization page (Kra_KraAuthentication), on PostgreSQL.
-- Modes (p_mode):
--   S          the applications entered in the date range (KYCMain_CreateDateTime) of the user's companies
--              (p_company: the session's userCompanyHierarchy, quoted ids separated by commas), of the record
--              type p_authorizefor: L pending (fewer than three approvals), U authorized (all three), A all.
--              Columns in the grid's order (cell 0 is the selection column, so cell 7 = Status, cell 10 = partner),
--              then the three approvers, which the page reads by name.
--   U          approve the ids (p_ids, a comma list; "0" when none) for the user p_userid: the user goes into
--              the first free of KYCMain_AuthUser1..3; a user already among them, or a record already approved
--              three times, is left as it is. Returns one message column.
--   childgrid  the related persons (Master_KYCDetail) of the application p_ids.
create or replace function kraauthentication(
  p_fromdate     text default null,
  p_todate       text default null,
  p_ids          text default null,
  p_mode         text default null,
  p_authorizefor text default null,
  p_userid       text default null,
  p_company      text default null)
returns setof refcursor language plpgsql as $$
declare
  c1         refcursor;
  v_from     date := nullif(trim(p_fromdate), '')::timestamp::date;
  v_to       date := nullif(trim(p_todate), '')::timestamp::date;
  v_user     int  := case when trim(p_userid) ~ '^[0-9]+$' then trim(p_userid)::int end;
  v_type     text := upper(coalesce(nullif(trim(p_authorizefor), ''), 'A'));
  v_ids      int[] := kra_ids(p_ids);
  v_company  text[] := kra_companies(p_company);
  v_selected int;
  v_done     int;
  v_complete int;
begin
  if p_mode = 'S' then
    open c1 for
      select k.KYCMain_ID                                            as "kycmain_id",
             k.KYCMain_DocNo                                         as "FormNo",
             k.KYCMain_ApplicationNo                                 as "AppliNo",
             trim(concat_ws(' ', nullif(k.KYCMain_FirstName, ''), nullif(k.KYCMain_MiddleName, ''),
                                 nullif(k.KYCMain_LastName, '')))   as "ClientName",
             k.KYCMain_PAN                                           as "PAN",
             case k.KYCMain_ClientType when 'I' then 'Individual' when 'N' then 'Non Individual'
                  else k.KYCMain_ClientType end                      as "ClientType",
             case when k.KYCMain_AuthUser3 is null then 'Pending' else 'Authorized' end as "Status",
             3 - (k.KYCMain_AuthUser1 is not null)::int - (k.KYCMain_AuthUser2 is not null)::int
               - (k.KYCMain_AuthUser3 is not null)::int              as "Pending",
             concat_ws(', ', u1.user_name, u2.user_name, u3.user_name) as "AuthorizedBy",
             case when k.KYCMain_ClientType = 'N' then 'Yes' else 'No' end as "partner",
             k.KYCMain_AuthUser1                                     as "KYCMain_AuthUser1",
             k.KYCMain_AuthUser2                                     as "KYCMain_AuthUser2",
             k.KYCMain_AuthUser3                                     as "KYCMain_AuthUser3",
             -- <no>_<company>_<profile>: names the draft and the document records of the application (Documents link)
             k.KYCMain_ApplicationNo || '_' || k.KYCMain_CompanyID || '_' || k.KYCMain_EntryProfileStatus as "DocFile"
        from Master_KYCMain k
        left join tbl_master_user u1 on u1.user_id = k.KYCMain_AuthUser1
        left join tbl_master_user u2 on u2.user_id = k.KYCMain_AuthUser2
        left join tbl_master_user u3 on u3.user_id = k.KYCMain_AuthUser3
       where k.KYCMain_CompanyID = any(v_company)
         and (v_from is null or k.KYCMain_CreateDateTime >= v_from)
         and (v_to is null or k.KYCMain_CreateDateTime < v_to + 1)
         and (v_type = 'A'
              or (v_type = 'L' and k.KYCMain_AuthUser3 is null)
              or (v_type = 'U' and k.KYCMain_AuthUser3 is not null))
       order by k.KYCMain_ID;
    return next c1;

  elsif p_mode = 'U' then
    select count(*) into v_selected
      from Master_KYCMain where KYCMain_ID = any(v_ids) and KYCMain_CompanyID = any(v_company);
    with u as (
      update Master_KYCMain
         set KYCMain_AuthUser1     = case when KYCMain_AuthUser1 is null then v_user else KYCMain_AuthUser1 end,
             KYCMain_AuthDateTime1 = case when KYCMain_AuthUser1 is null then localtimestamp else KYCMain_AuthDateTime1 end,
             KYCMain_AuthUser2     = case when KYCMain_AuthUser1 is not null and KYCMain_AuthUser2 is null
                                          then v_user else KYCMain_AuthUser2 end,
             KYCMain_AuthDateTime2 = case when KYCMain_AuthUser1 is not null and KYCMain_AuthUser2 is null
                                          then localtimestamp else KYCMain_AuthDateTime2 end,
             KYCMain_AuthUser3     = case when KYCMain_AuthUser1 is not null and KYCMain_AuthUser2 is not null
                                          then v_user else KYCMain_AuthUser3 end,
             KYCMain_AuthDateTime3 = case when KYCMain_AuthUser1 is not null and KYCMain_AuthUser2 is not null
                                          then localtimestamp else KYCMain_AuthDateTime3 end
       where KYCMain_ID = any(v_ids)
         and KYCMain_CompanyID = any(v_company)
         and v_user is not null
         and KYCMain_AuthUser3 is null
         and v_user is distinct from KYCMain_AuthUser1
         and v_user is distinct from KYCMain_AuthUser2
      returning KYCMain_AuthUser3)
    select count(*), count(KYCMain_AuthUser3) into v_done, v_complete from u;
    open c1 for
      select case
               when v_selected = 0 then 'No record selected.'
               when v_done = 0 then 'No record authorized: you have already authorized the selected record(s) or their authorization is complete.'
               else v_done || ' record(s) authorized successfully'
                    || case when v_complete > 0 then ', ' || v_complete || ' of them completed (three authorizations)' else '' end
                    || case when v_selected > v_done then '; ' || (v_selected - v_done) || ' skipped (already authorized by you or complete)' else '' end
                    || '.'
             end as "Message";
    return next c1;

  elsif p_mode = 'childgrid' then
    open c1 for
      select concat_ws(' ', nullif(d.KYCDetail_Name, ''), nullif(d.KYCDetail_RPersonMiddleName, ''),
                       nullif(d.KYCDetail_RPersonLastName, ''))      as "Name",
             d.KYCDetail_PAN                                         as "PAN",
             d.KYCDetail_DinUid                                      as "DIN/UID",
             p.pro_professionName                                    as "Relationship",
             concat_ws(', ', nullif(d.KYCDetail_Address1, ''), nullif(d.KYCDetail_Address2, ''),
                             nullif(d.KYCDetail_Address3, ''))       as "Address",
             ci.city_name                                            as "City",
             coalesce(st.state, d.KYCDetail_StateOther)              as "State",
             co.cou_country                                          as "Country",
             d.KYCDetail_PIN                                         as "PIN",
             d.KYCDetail_Mobile                                      as "Mobile",
             d.KYCDetail_Email                                       as "Email"
        from Master_KYCDetail d
        left join tbl_master_profession p on p.pro_id = d.KYCDetail_Relationship
        left join tbl_master_city ci on ci.city_id = d.KYCDetail_City
        left join tbl_master_state st on st.id = d.KYCDetail_State
        left join tbl_master_country co on co.cou_id = d.KYCDetail_Country
       where d.KYCDetail_MainID = any(v_ids)
       order by d.KYCDetail_ID;
    return next c1;
  end if;
end $$;
