-- KRA_Fetch_RegistrationForm (KRA_Pages_RegistrationForm.FetchClientDetail / FetchClientDetailForEdit).
--   FetchType ADD: the company's clients in the books (tbl_master_contact, type CL) for a new application,
--     with the fields the page copies into KRARecordExistingClient_* (the key lists of
--     GridEntryRecord_CustomCallback). GrpBy Branch / Group / Client with GrpByID the selection: the ids
--     in it, separated by any of , ~ ! ; ' or blanks (Branch "1,2": branch ids; Group "1,2": group ids, of
--     GrpType when given; Client "~~~~'CLA0000001','CLA0000002'~": client ids); no id, no selection filter.
--     FormNo is the form number of the application the client's account was made from (cnt_kycMainId), if any.
--     ClntType (I/N) when given; FromDate..ToDate (whole days) on the client's CreateDate. Paged by
--     PageSize / PageNumber (both > 0), RowID 1.. on the page, TotalRecord the count of all pages.
--   Both types name the correspondence address (the form's Adrs1) RegisteredAddress and the permanent one
--     (PAdrs1) CorrespondenceAddress, as the page's own lists of drafts do.
--   FetchType EDIT: the company's submitted applications (Master_KYCMain) of the client type, all of them
--     (the page merges them with the saved drafts and counts the merged rows itself), with the columns
--     MergedClientDetailForedit and GridEntryRecord_HtmlEditFormCreated read; dates as the drafts hold
--     them (DOB and CreateDateTime dd-Mon-yyyy, the others MM-dd-yyyy).
create or replace function kra_fetch_registrationform(
  p_fetchtype text default null,
  p_grpby text default null,
  p_grpbyid text default null,
  p_grptype text default null,
  p_user text default null,
  p_company text default null,
  p_clnttype text default null,
  p_createdatetime text default null,
  p_pagesize text default null,
  p_pagenumber text default null,
  p_fromdate text default null,
  p_todate text default null)
returns setof refcursor language plpgsql as $$
declare
  c1 refcursor;
  v_ids text[] := array_remove(regexp_split_to_array(coalesce(p_grpbyid, ''), '[~,!;''[:space:]]+'), '');
  v_grpby text := lower(coalesce(p_grpby, ''));
  v_grptype text := nullif(nullif(p_grptype, ''), 'null');
  v_type text := nullif(p_clnttype, '');
  v_from date := nullif(p_fromdate, '')::timestamp::date;
  v_to date := nullif(p_todate, '')::timestamp::date;
  v_size int := case when btrim(p_pagesize) ~ '^[0-9]+$' then btrim(p_pagesize)::int else 0 end;
  v_page int := case when btrim(p_pagenumber) ~ '^[0-9]+$' then btrim(p_pagenumber)::int else 0 end;
begin
  if upper(p_fetchtype) = 'EDIT' then
    open c1 for
      select (row_number() over (order by m.kycmain_id))::text as "RowID",
             m.kycmain_clienttype as "ClientType",
             m.kycmain_docno as "FormNo",
             m.kycmain_applicationno as "ApplicatnNo",
             m.kycmain_clientid as "ClntID",
             m.kycmain_ucc as "ClntUCC",
             concat_ws(' ', nullif(m.kycmain_firstname, ''), nullif(m.kycmain_middlename, ''), nullif(m.kycmain_lastname, '')) as "Name",
             to_char(m.kycmain_dob, 'DD-Mon-YYYY') as "DOB",
             concat_ws(' ', nullif(m.kycmain_caddress1, ''), nullif(m.kycmain_caddress2, ''), nullif(m.kycmain_caddress3, '')) as "RegisteredAddress",
             concat_ws(' ', nullif(m.kycmain_paddress1, ''), nullif(m.kycmain_paddress2, ''), nullif(m.kycmain_paddress3, '')) as "CorrespondenceAddress",
             m.kycmain_taxstatus as "Status",
             m.kycmain_createuser::text as "CreatedBy",
             to_char(m.kycmain_createdatetime, 'DD-Mon-YYYY') as "CreateDateTime",
             m.kycmain_entryprofilestatus as "EntryProfileStatus",
             b.branch_description as "BranchName",
             m.kycmain_branchid::text as "BranchID",
             (count(*) over ())::text as "TotalRecord",
             m.kycmain_source as "KYCMain_Source",
             m.kycmain_companyid as "KYCMain_CompanyID",
             to_char(m.kycmain_applicationdate, 'MM-DD-YYYY') as "KYCMain_ApplicationDate",
             m.kycmain_firstname as "KYCMain_FirstName",
             m.kycmain_middlename as "KYCMain_MiddleName",
             m.kycmain_lastname as "KYCMain_LastName",
             m.kycmain_fatherspousename as "KYCMain_FatherSpouseName",
             m.kycmain_gender as "KYCMain_Gender",
             m.kycmain_maritalstatus as "KYCMain_MaritalStatus",
             to_char(m.kycmain_dateofincorp, 'MM-DD-YYYY') as "KYCMain_DateOfInCorp",
             m.kycmain_placeofincorp as "KYCMain_PlaceOfInCorp",
             m.kycmain_nationality as "KYCMain_Nationality",
             m.kycmain_nationalityother as "KYCMain_NationalityOther",
             m.kycmain_taxstatus as "KYCMain_TaxStatus",
             m.kycmain_nristatusproof as "KYCMain_NRIStatusProof",
             m.kycmain_taxstatuscompother as "KYCMain_TaxStatusCompOther",
             m.kycmain_panexempt as "KYCMain_PANExempt",
             m.kycmain_pan as "KYCMain_PAN",
             m.kycmain_uid as "KYCMain_UID",
             m.kycmain_compregn as "KYCMain_CompRegn",
             to_char(m.kycmain_businesscomdate, 'MM-DD-YYYY') as "KYCMain_BusinessComDate",
             m.kycmain_panexemptproof as "KYCMain_PanExemptProof",
             m.kycmain_identityproof as "KYCMain_IdentityProof",
             m.kycmain_identityproofother as "KYCMain_IdentityProofOther",
             m.kycmain_caddress1 as "KYCMain_CAddress1",
             m.kycmain_caddress2 as "KYCMain_CAddress2",
             m.kycmain_caddress3 as "KYCMain_CAddress3",
             m.kycmain_cpin as "KYCMain_CPin",
             m.kycmain_ccountry::text as "KYCMain_CCountry",
             m.kycmain_cstate::text as "KYCMain_CState",
             m.kycmain_ccity::text as "KYCMain_CCity",
             m.kycmain_cstateother as "KYCMain_CStateOther",
             m.kycmain_ophone as "KYCMain_OPhone",
             m.kycmain_rphone as "KYCMain_RPhone",
             m.kycmain_mobile as "KYCMain_Mobile",
             m.kycmain_fax as "KYCMain_Fax",
             m.kycmain_emailid as "KYCMain_EmailID",
             m.kycmain_caddressproof as "KYCMain_CAddressProof",
             m.kycmain_caddressproofother as "KYCMain_CAddressProofOther",
             to_char(m.kycmain_caddressproofvalidity, 'MM-DD-YYYY') as "KYCMain_CAddressProofValidity",
             m.kycmain_cpsame as "KYCMain_CPSame",
             m.kycmain_paddress1 as "KYCMain_PAddress1",
             m.kycmain_paddress2 as "KYCMain_PAddress2",
             m.kycmain_paddress3 as "KYCMain_PAddress3",
             m.kycmain_ppin as "KYCMain_PPin",
             m.kycmain_pcountry::text as "KYCMain_PCountry",
             m.kycmain_pstate::text as "KYCMain_PState",
             m.kycmain_pcity::text as "KYCMain_PCity",
             m.kycmain_pstateother as "KYCMain_PStateOther",
             m.kycmain_paddressproof as "KYCMain_PAddressProof",
             m.kycmain_paddressproofother as "KYCMain_PAddressProofOther",
             to_char(m.kycmain_paddressproofvalidity, 'MM-DD-YYYY') as "KYCMain_PAddressProofValidity",
             m.kycmain_gaincome as "KYCMain_GAIncome",
             m.kycmain_networth::text as "KYCMain_NetWorth",
             to_char(m.kycmain_networthdate, 'MM-DD-YYYY') as "KYCMain_NetWorthDate",
             m.kycmain_occupation as "KYCMain_Occupation",
             m.kycmain_occupationother as "KYCMain_OccupationOther",
             m.kycmain_occupationdetails as "KYCMain_OccupationDetails",
             m.kycmain_pep as "KYCMain_PeP",
             m.kycmain_otherinfo as "KYCMain_OtherInfo",
             m.kycmain_forexservices as "KYCMain_ForexServices",
             m.kycmain_gaming as "KYCMain_Gaming",
             m.kycmain_moneylending as "KYCMain_MoneyLending",
             m.kycmain_ipvdone as "KYCMain_IPVDone",
             m.kycmain_ipvdoneby as "KYCMain_IPVDoneBy",
             to_char(m.kycmain_ipvdate, 'MM-DD-YYYY') as "KYCMain_IPVDate",
             m.kycmain_ipvcontacttype as "KYCMain_IPVContactType",
             m.kycmain_relationwithbroker as "KYCMain_RelationWithBroker",
             m.kycmain_existingclient as "KYCMain_ExistingClient"
        from master_kycmain m
        left join tbl_master_branch b on b.branch_id = m.kycmain_branchid
       where m.kycmain_companyid = p_company
         and (v_type is null or m.kycmain_clienttype = v_type)
       order by m.kycmain_id;
  else
    open c1 for
      with cl as (
        select c.*, count(*) over () as total, row_number() over (order by c.cnt_internalid) as n
          from tbl_master_contact c
         where c.cnt_contacttype = 'CL'
           and (p_company is null or c.cnt_companyid = p_company)
           and (v_type is null or c.cnt_clienttype = v_type)
           and (v_from is null or c.createdate >= v_from)
           and (v_to is null or c.createdate < v_to + 1)
           and (cardinality(v_ids) = 0 and v_grptype is null
                or v_grpby like 'client%' and c.cnt_internalid = any (v_ids)
                or v_grpby like 'group%' and exists (
                     select 1 from tbl_trans_group g join tbl_master_groupmaster gm on gm.gpm_id = g.grp_groupmaster
                      where g.grp_contactid = c.cnt_internalid
                        and (cardinality(v_ids) = 0 or gm.gpm_id::text = any (v_ids))
                        and (v_grptype is null or gm.gpm_type = v_grptype))
                or v_grpby not like 'client%' and v_grpby not like 'group%' and c.cnt_branchid::text = any (v_ids))
      ), page as (
        select * from cl
         where v_size <= 0 or v_page <= 0 or n > (v_page - 1) * v_size and n <= v_page * v_size
      )
      select (row_number() over (order by p.n))::text as "RowID",
             p.cnt_internalid as "ClntID",
             coalesce(k.kycmain_docno, '') as "FormNo",
             p.cnt_clienttype as "ClientType",
             ''::text as "ApplicatnNo",
             concat_ws(' ', nullif(p.cnt_firstname, ''), nullif(p.cnt_middlename, ''), nullif(p.cnt_lastname, '')) as "Name",
             p.cnt_ucc as "ClntUCC",
             p.cnt_firstname as "FName",
             p.cnt_middlename as "MName",
             p.cnt_lastname as "LName",
             p.cnt_id::text as "cnt_id",
             p.cnt_nameprefix as "NamePrefix",
             b.branch_description as "BranchName",
             p.cnt_branchid::text as "BranchID",
             p.cnt_sex as "Gender",
             coalesce(to_char(p.cnt_dob, 'DD-Mon-YYYY'), '') as "DOB",
             concat_ws(' ', nullif(ca.add_address1, ''), nullif(ca.add_address2, ''), nullif(ca.add_address3, '')) as "RegisteredAddress",
             ca.add_address1 as "Address1",
             ca.add_address2 as "Address2",
             ca.add_address3 as "Address3",
             ca.add_city::text as "CrpdsCity",
             ca.add_state::text as "CrpdsState",
             ca.add_country::text as "CrpdsCountry",
             ca.add_pin as "CrpdsPin",
             concat_ws(' ', nullif(ra.add_address1, ''), nullif(ra.add_address2, ''), nullif(ra.add_address3, '')) as "CorrespondenceAddress",
             ra.add_address1 as "PAddress1",
             ra.add_address2 as "PAddress2",
             ra.add_address3 as "PAddress3",
             ra.add_city::text as "RegCity",
             ra.add_state::text as "RegState",
             ra.add_country::text as "RegCountry",
             ra.add_pin as "RegPin",
             p.cnt_taxstatus as "Status",
             p.cnt_taxstatusid as "StatusID",
             case p.cnt_maritalstatus when 'M' then 'Married' when 'S' then 'Single' else '' end as "MrgStatus",
             case p.cnt_maritalstatus when 'M' then '1' when 'S' then '2' else '' end as "MrgStatusID",
             pr.pro_professionname as "Proffession",
             p.cnt_profession::text as "ProffessionID",
             (select string_agg(e.eml_email, ',' order by e.eml_id) from tbl_master_email e where e.eml_cntid = p.cnt_internalid) as "Email_Ids",
             (select string_agg(f.phf_phonenumber, ',' order by f.phf_id) from tbl_master_phonefax f
               where f.phf_cntid = p.cnt_internalid and f.phf_type = 'Mobile') as "PhoneMobile_Numbers",
             p.cnt_fathername as "FatherName",
             p.cnt_pan as "PanCardNumber",
             p.cnt_mothername as "MotherName",
             p.createuser::text as "CreatedBy",
             to_char(p.createdate, 'DD-Mon-YYYY') as "CreateDateTime",
             p.total::text as "TotalRecord"
        from page p
        left join tbl_master_branch b on b.branch_id = p.cnt_branchid
        left join tbl_master_profession pr on pr.pro_id = p.cnt_profession
        left join master_kycmain k on k.kycmain_id = p.cnt_kycmainid
        left join lateral (select a.* from tbl_master_address a where a.add_cntid = p.cnt_internalid
                            order by case a.add_addresstype when 'Correspondence' then 0 when 'Residence' then 1 else 2 end, a.add_id
                            limit 1) ca on true
        left join lateral (select a.* from tbl_master_address a where a.add_cntid = p.cnt_internalid
                            order by case a.add_addresstype when 'Registered' then 0 when 'Permanent' then 1
                                                            when 'Residence' then 2 else 3 end, a.add_id
                            limit 1) ra on true
       order by p.n;
  end if;
  return next c1;
end;
$$;
