-- Kra_Export_Fetch: the export page's (KRA_Kra_Export.DataFetchandGridBind) records, batches, related
-- persons and KRA upload file lines. Parameters as the page packs them (all text):
--   p_exportmode 'Screen' or 'Export'; p_mode 'L'/'S' (list), 'childgrid' (related persons of p_ids), or in
--   Export the KRA; p_authorizefor the record type of CmbRecordChoser: 'U' the approved records not yet
--   exported (GvAuthRecord), 'L' the exported batches of the date range, 'A' all exported batches
--   (BatchCancelGrid); p_company the company id in single quotes; p_clienttype I/N; p_exporttype the KRA
--   short name; p_imtype the intermediary role (Config_KRAStaticData id); p_batchnumber the batch number
--   the page worked out (Trans_ExportFiles); p_ids the selected kycmain_ids (comma list) or one kycmain_id.
-- Screen: table 0 the records (kycmain_id, FormNo, AppliNo, ClientName, PAN, ClientType, Company, AuthDate,
--   batchnumber, ExportDate, partner), table 1 those records by batch (batchnumber, Counting): for 'U' one row.
-- childgrid: table 0 the related persons, table 1 one row (the record's batchnumber, Counting).
-- Export: marks the selected records with the batch; table 0 the marked records, table 1 (batchnumber,
--   Counting), table 2 the batch number, table 3 the upload file, one line a record, fields separated by '|'.
create or replace function kra_export_fetch(
  p_fromdate text default null, p_todate text default null, p_ids text default null, p_mode text default null,
  p_authorizefor text default null, p_userid text default null, p_company text default null,
  p_clienttype text default null, p_exporttype text default null, p_exportmode text default null,
  p_imtype text default null, p_batchnumber text default null)
returns setof refcursor language plpgsql as $$
declare
  c0 refcursor; c1 refcursor; c2 refcursor; c3 refcursor;
  v_kra   int := (select kycra_id from master_kycra where kycra_shortname = btrim(p_exporttype));
  v_width int := case when upper(btrim(p_exporttype)) = 'DOTEX' then 3 else 8 end;
  v_ids   int[];
  v_batch text := nullif(btrim(p_batchnumber), '');
begin
  if p_mode = 'childgrid' then
    open c0 for
      select concat_ws(' ', nullif(d.kycdetail_name, ''), nullif(d.kycdetail_rpersonmiddlename, ''),
                       nullif(d.kycdetail_rpersonlastname, '')) as "Name",
             d.kycdetail_pan as "PAN", d.kycdetail_dinuid as "DIN/UID",
             p.pro_professionname as "Relationship",
             concat_ws(', ', nullif(d.kycdetail_address1, ''), nullif(d.kycdetail_address2, ''),
                       nullif(d.kycdetail_address3, ''), ci.city_name, d.kycdetail_pin) as "Address",
             d.kycdetail_mobile as "Mobile", d.kycdetail_email as "Email"
        from master_kycdetail d
        left join tbl_master_profession p on p.pro_id = d.kycdetail_relationship
        left join tbl_master_city ci on ci.city_id = d.kycdetail_city
       where d.kycdetail_mainid = p_ids::int
       order by d.kycdetail_id;
    return next c0;
    open c1 for
      select lpad(m.kycmain_batchnumber::text, v_width, '0') as batchnumber,
             (select count(*) from master_kycdetail d where d.kycdetail_mainid = m.kycmain_id) as "Counting"
        from master_kycmain m where m.kycmain_id = p_ids::int;
    return next c1;
    return;
  end if;

  if p_exportmode = 'Export' then
    if v_batch is null then
      raise exception 'Kra_Export_Fetch: no batch number';
    end if;
    with marked as (
      update master_kycmain
         set kycmain_batchnumber = v_batch::int, kycmain_exportdatetime = localtimestamp,
             kycmain_exportuser = p_userid::int, kycmain_kraid = v_kra
       where kycmain_id = any (kra_ids(p_ids))
         and kycmain_authuser1 is not null and kycmain_authuser2 is not null and kycmain_authuser3 is not null
         and kycmain_batchnumber is null
      returning kycmain_id)
    select array_agg(kycmain_id) into v_ids from marked;
  else
    select array_agg(m.kycmain_id) into v_ids
      from master_kycmain m
     where m.kycmain_authuser1 is not null and m.kycmain_authuser2 is not null and m.kycmain_authuser3 is not null
       and m.kycmain_companyid = btrim(p_company, ''' ')
       and m.kycmain_clienttype = p_clienttype
       and case when p_authorizefor = 'U'
                then m.kycmain_batchnumber is null
                     and m.kycmain_createdatetime::date between p_fromdate::timestamp::date and p_todate::timestamp::date
                else m.kycmain_batchnumber is not null and m.kycmain_kraid = v_kra
                     and (p_authorizefor = 'A'
                          or m.kycmain_exportdatetime::date between p_fromdate::timestamp::date and p_todate::timestamp::date)
           end;
  end if;

  open c0 for
    select m.kycmain_id,
           m.kycmain_docno as "FormNo",
           m.kycmain_applicationno as "AppliNo",
           concat_ws(' ', nullif(m.kycmain_firstname, ''), nullif(m.kycmain_middlename, ''), nullif(m.kycmain_lastname, '')) as "ClientName",
           m.kycmain_pan as "PAN",
           case m.kycmain_clienttype when 'I' then 'Individual' else 'Non Individual' end as "ClientType",
           c.cmp_name as "Company",
           to_char(m.kycmain_authdatetime3, 'DD-MM-YYYY') as "AuthDate",
           lpad(m.kycmain_batchnumber::text, v_width, '0') as batchnumber,
           to_char(m.kycmain_exportdatetime, 'DD-MM-YYYY') as "ExportDate",
           case when exists (select 1 from master_kycdetail d where d.kycdetail_mainid = m.kycmain_id)
                then 'Yes' else 'No' end as partner
      from master_kycmain m
      left join tbl_master_company c on c.cmp_internalid = m.kycmain_companyid
     where m.kycmain_id = any (v_ids)
     order by m.kycmain_batchnumber, m.kycmain_id;
  return next c0;

  open c1 for
    select lpad(m.kycmain_batchnumber::text, v_width, '0') as batchnumber, count(*) as "Counting"
      from master_kycmain m
     where m.kycmain_id = any (v_ids)
     group by m.kycmain_batchnumber
     order by m.kycmain_batchnumber;
  return next c1;

  if p_exportmode = 'Export' then
    open c2 for select v_batch as batchnumber;
    return next c2;
    -- One line a record: role, company's KRA id, batch, then the record's fields; codes of the chosen KRA.
    open c3 for
      select array_to_string(array[
               r.krastaticdata_code, c.cmp_kraintermediaryid, v_batch,
               m.kycmain_applicationno, to_char(m.kycmain_applicationdate, 'DD/MM/YYYY'), m.kycmain_clienttype,
               m.kycmain_pan, m.kycmain_applicantprefix, m.kycmain_firstname, m.kycmain_middlename, m.kycmain_lastname,
               m.kycmain_fatherspousename, m.kycmain_gender, m.kycmain_maritalstatus,
               to_char(case m.kycmain_clienttype when 'I' then m.kycmain_dob else m.kycmain_dateofincorp end, 'DD/MM/YYYY'),
               coalesce(nullif(m.kycmain_nationalityother, ''), m.kycmain_nationality), m.kycmain_taxstatus,
               case v_kra when 1 then ip.identityproof_cvlid when 2 then ip.identityproof_ndmlid
                          when 3 then ip.identityproof_dotexid else m.kycmain_identityproof end,
               m.kycmain_caddress1, m.kycmain_caddress2, m.kycmain_caddress3, cc.city_name, m.kycmain_cpin,
               coalesce(cs.state_code, m.kycmain_cstateother), cco.cou_code,
               m.kycmain_paddress1, m.kycmain_paddress2, m.kycmain_paddress3, pc.city_name, m.kycmain_ppin,
               coalesce(ps.state_code, m.kycmain_pstateother), pco.cou_code,
               m.kycmain_ophone, m.kycmain_rphone, m.kycmain_mobile, m.kycmain_emailid,
               case v_kra when 1 then ap.addressproof_cvlid when 2 then ap.addressproof_ndmlid
                          when 3 then ap.addressproof_dotexid else m.kycmain_caddressproof end,
               case v_kra when 1 then ai.annualincome_cvlid when 2 then ai.annualincome_ndmlid
                          when 3 then ai.annualincome_dotexid else m.kycmain_gaincome end,
               m.kycmain_networth::text, to_char(m.kycmain_networthdate, 'DD/MM/YYYY'),
               m.kycmain_occupation, m.kycmain_pep,
               m.kycmain_ipvdone, m.kycmain_ipvdoneby, to_char(m.kycmain_ipvdate, 'DD/MM/YYYY')
             ], '|', '') as line
        from master_kycmain m
        left join tbl_master_company c on c.cmp_internalid = m.kycmain_companyid
        left join config_krastaticdata r on r.krastaticdata_id::text = nullif(btrim(p_imtype), '')
        left join master_identityproof ip on ip.identityproof_id::text = m.kycmain_identityproof
        left join master_addressproof ap on ap.addressproof_id::text = m.kycmain_caddressproof
        left join master_annualincome ai on ai.annualincome_id::text = m.kycmain_gaincome
        left join tbl_master_city cc on cc.city_id = m.kycmain_ccity
        left join tbl_master_state cs on cs.id = m.kycmain_cstate
        left join tbl_master_country cco on cco.cou_id = m.kycmain_ccountry
        left join tbl_master_city pc on pc.city_id = m.kycmain_pcity
        left join tbl_master_state ps on ps.id = m.kycmain_pstate
        left join tbl_master_country pco on pco.cou_id = m.kycmain_pcountry
       where m.kycmain_id = any (v_ids)
       order by m.kycmain_id;
    return next c3;
  end if;
end $$;
