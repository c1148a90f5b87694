-- Update_KRADocID (KRA_Pages_RegistrationForm.ForKRADocId): form numbers and the application-number check.
--   AppliNo 'Null' (CbpFormNo FormNoGenerate~company): hands out the next form number, records it in
--     Trans_KRADocID with the company, user, time and client type, and returns it (column FormNo, read as
--     Rows[0][0]). Numbers run across companies (one more than the highest handed out), because the page
--     finds an application's related persons by KYCMain_DocNo alone (BindForEditPartnerRecord).
--   AppliNo a number (CbpAppliNo CheckAppliNoExist~no): returns 'Exist' when the company already has a
--     submitted application with that number (Master_KYCMain, or recorded in Trans_KRADocID by
--     KRA_Insert_RegistrationForm), else 'NotExist' (column Result, Rows[0][0]). The page itself decides
--     UserSaved / UserInserting / Invalid / Final from the draft files.
create or replace function update_kradocid(
  p_company text default null,
  p_user text default null,
  p_createdatetime text default null,
  p_applino text default null,
  p_clienttype text default null)
returns setof refcursor language plpgsql as $$
declare
  c1 refcursor;
  v_no int;
begin
  if nullif(btrim(p_applino), '') is null or lower(btrim(p_applino)) = 'null' then
    select coalesce(max(kradoc_docno::int), 0) + 1 into v_no
      from trans_kradocid
     where kradoc_docno ~ '^[0-9]{1,9}$';
    insert into trans_kradocid (kradoc_companyid, kradoc_docno, kradoc_clienttype, kradoc_createuser, kradoc_createdatetime)
    values (p_company, v_no::text, nullif(p_clienttype, ''),
            case when btrim(p_user) ~ '^[0-9]+$' then btrim(p_user)::int end,
            coalesce(nullif(p_createdatetime, '')::timestamp, localtimestamp));
    open c1 for select v_no::text as "FormNo";
  else
    open c1 for
      select case when exists (select 1 from master_kycmain
                                where kycmain_companyid = p_company and kycmain_applicationno = btrim(p_applino))
                    or exists (select 1 from trans_kradocid
                                where kradoc_companyid = p_company and kradoc_applicationno = btrim(p_applino))
                  then 'Exist' else 'NotExist' end as "Result";
  end if;
  return next c1;
end;
$$;
