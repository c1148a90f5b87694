-- KRA_Insert_RegistrationForm (KRA_Pages_RegistrationForm.InsertSPCall through GenericXML.Save_Records):
-- writes a submitted application to the database.
--   KraXML       the draft's DataSet XML: <NewDataSet><KRA><RowID/><ClientSource/>...</KRA></NewDataSet>
--                (the fields of WriteIntoXML), mapped to Master_KYCMain as db/schema.sql's comment says.
--   KraRecordXML the related persons' DataSet XML (<NewDataSet><KRARecord><Name/>...</KRARecord>...) or
--                'null'/null for an individual; each KRARecord becomes a Master_KYCDetail row.
--   EntryType    ADD: a new Master_KYCMain row. EDIT: the company's application with the draft's
--                application number gets the draft's values (its approval, export and trading-account
--                columns kept, its related persons replaced); with no such application it is added.
--   User         the submitting user (creator when the draft has none).
-- Returns one row: KYCMain_ID, ApplicationNo (the page only checks that a row came back).

-- Dates in the drafts: MM-dd-yyyy (most), dd-MMM-yyyy (DOB, CreateDateTime), or a DateTime's text.
create or replace function kra_draft_date(v text) returns timestamp language plpgsql immutable as $$
declare
  m text[];
begin
  v := btrim(v);
  if v is null or v = '' then
    return null;
  end if;
  if v ~ '^[0-9]{1,2}-[A-Za-z]{3}-[0-9]{4}' then
    return to_timestamp(substring(v from '^[0-9]{1,2}-[A-Za-z]{3}-[0-9]{4}'), 'DD-Mon-YYYY')::timestamp;
  end if;
  m := regexp_match(v, '^([0-9]{1,2})[-/.]([0-9]{1,2})[-/.]([0-9]{4})');
  if m is not null then
    if m[1]::int <= 12 then
      return make_date(m[3]::int, m[1]::int, m[2]::int)::timestamp;
    end if;
    return make_date(m[3]::int, m[2]::int, m[1]::int)::timestamp;
  end if;
  return v::timestamp;
exception when others then
  return null;
end;
$$;

create or replace function kra_insert_registrationform(
  p_kraxml text default null,
  p_krarecordxml text default null,
  p_entrytype text default null,
  p_user text default null)
returns setof refcursor language plpgsql as $$
declare
  c1 refcursor;
  d jsonb;
  r master_kycmain;
  v_old master_kycmain;
  v_user int := case when btrim(p_user) ~ '^[0-9]+$' then btrim(p_user)::int end;
begin
  -- The draft's first KRA row as field -> text (empty elements give '').
  select jsonb_object_agg(k, coalesce(v, '')) into d
    from xmltable('/NewDataSet/KRA[1]/*' passing xmlparse(document p_kraxml)
                  columns k text path 'local-name(.)', v text path '.');
  if d is null then
    open c1 for select null::int as "KYCMain_ID", null::text as "ApplicationNo" where false;
    return next c1;
    return;
  end if;

  if upper(p_entrytype) = 'EDIT' then
    select * into v_old from master_kycmain
     where kycmain_companyid = d->>'CompanyID' and kycmain_applicationno = d->>'ApplicatnNo'
     order by kycmain_id desc limit 1;
  end if;
  if v_old.kycmain_id is not null then
    r := v_old;
  else
    r.kycmain_id := nextval(pg_get_serial_sequence('master_kycmain', 'kycmain_id'));
    r.kycmain_createuser := coalesce(case when d->>'CreatedBy' ~ '^[0-9]+$' then (d->>'CreatedBy')::int end, v_user);
    r.kycmain_createdatetime := coalesce(kra_draft_date(d->>'CreateDateTime'), localtimestamp);
  end if;

  r.kycmain_source               := nullif(d->>'ClientSource', '');
  r.kycmain_clienttype           := nullif(d->>'ClientType', '');
  r.kycmain_companyid            := nullif(d->>'CompanyID', '');
  r.kycmain_docno                := nullif(d->>'FormNo', '');
  r.kycmain_clientid             := nullif(d->>'ClntID', '');
  r.kycmain_applicationno        := nullif(d->>'ApplicatnNo', '');
  r.kycmain_applicationdate      := kra_draft_date(d->>'ApplicatnDt');
  r.kycmain_ucc                  := coalesce(nullif(d->>'ClntUCC', ''), v_old.kycmain_ucc);
  r.kycmain_applicantprefix      := d->>'ApplicantPrefix';
  r.kycmain_firstname            := d->>'FName';
  r.kycmain_middlename           := d->>'MName';
  r.kycmain_lastname             := d->>'LName';
  r.kycmain_fatherspousename     := d->>'FatherName';
  r.kycmain_fatherorspouseflag   := nullif(d->>'FlagFatherOrSpouse', '');
  r.kycmain_fatherorspouseprefix     := d->>'FatherOrSpousePrefix';
  r.kycmain_fatherorspousefirstname  := d->>'FatherOrSpouseFirstName';
  r.kycmain_fatherorspousemiddlename := d->>'FatherOrSpouseMiddleName';
  r.kycmain_fatherorspouselastname   := d->>'FatherOrSpouseLastName';
  r.kycmain_applicantmaidennameprefix := d->>'KYCMainApplicantMaidenNamePrefix';
  r.kycmain_applicantmaidenfirstname  := d->>'KYCMainApplicantMaidenFirstName';
  r.kycmain_applicantmaidenmiddlename := d->>'KYCMainApplicantMaidenMiddleName';
  r.kycmain_applicantmaidenlastname   := d->>'KYCMainApplicantMaidenLastName';
  r.kycmain_applicant_mother_name_prefix  := d->>'KYCMain_Applicant_Mother_Name_Prefix';
  r.kycmain_applicant_mothers_first_name  := d->>'KYCMain_Applicant_Mothers_First_Name';
  r.kycmain_applicant_mothers_middle_name := d->>'KYCMain_Applicant_Mothers_Middle_Name';
  r.kycmain_applicant_mothers_last_name   := d->>'KYCMain_Applicant_Mothers_Last_Name';
  r.kycmain_gender               := nullif(d->>'Gender', '');
  r.kycmain_maritalstatus        := nullif(d->>'MrgStatus', '');
  r.kycmain_dob                  := kra_draft_date(d->>'DOB');
  r.kycmain_dateofincorp         := kra_draft_date(d->>'DateOfInCorp');
  r.kycmain_placeofincorp        := d->>'PlaceOfInCorp';
  -- Nationality: '01' (Indian) is kept as the code; any other text goes to NationalityOther with code '02'.
  r.kycmain_nationality          := case when coalesce(d->>'Nationality', '') in ('', '01') then nullif(d->>'Nationality', '') else '02' end;
  r.kycmain_nationalityother     := case when coalesce(d->>'Nationality', '') in ('', '01') then null else d->>'Nationality' end;
  r.kycmain_taxstatus            := nullif(d->>'Status', '');
  r.kycmain_nristatusproof       := nullif(d->>'NRIStatusPrf', '');
  r.kycmain_taxstatuscompother   := d->>'SatusOthr';
  r.kycmain_panexempt            := nullif(d->>'PanExmpt', '');
  r.kycmain_pan                  := d->>'PanNo';
  r.kycmain_uid                  := d->>'UID';
  r.kycmain_compregn             := d->>'CompnyRegNO';
  r.kycmain_businesscomdate      := kra_draft_date(d->>'CommencemntDt');
  r.kycmain_panexemptproof       := nullif(d->>'PanExmptPrf', '');
  r.kycmain_identityproof        := nullif(d->>'IdPrf', '');
  r.kycmain_identityproofother   := d->>'IdPrfOthr';
  r.kycmain_caddress1            := d->>'Adrs1';
  r.kycmain_caddress2            := d->>'Adrs2';
  r.kycmain_caddress3            := d->>'Adrs3';
  r.kycmain_cpin                 := d->>'Pin';
  r.kycmain_ccountry             := case when d->>'Country' ~ '^[0-9]+$' then (d->>'Country')::int end;
  r.kycmain_cstate               := case when d->>'State' ~ '^[0-9]+$' then (d->>'State')::int end;
  r.kycmain_ccity                := case when d->>'City' ~ '^[0-9]+$' then (d->>'City')::int end;
  r.kycmain_cstateother          := d->>'StateOther';
  r.kycmain_cdisttrict           := d->>'KYCMain_CDisttrict';
  r.kycmain_ophone               := d->>'OfcPhn';
  r.kycmain_rphone               := d->>'ResPhn';
  r.kycmain_mobile               := d->>'Mobile';
  r.kycmain_fax                  := d->>'Fax';
  r.kycmain_emailid              := d->>'EmailID';
  r.kycmain_caddressproof        := nullif(d->>'AddressPrf', '');
  r.kycmain_caddressproofother   := d->>'OthrAddressPrf';
  r.kycmain_caddressproofvalidity := kra_draft_date(d->>'AddressPrfValidDt');
  r.kycmain_cpsame               := nullif(d->>'AdrsSame', '');
  r.kycmain_paddress1            := d->>'PAdrs1';
  r.kycmain_paddress2            := d->>'PAdrs2';
  r.kycmain_paddress3            := d->>'PAdrs3';
  r.kycmain_ppin                 := d->>'PPin';
  r.kycmain_pcountry             := case when d->>'PCountry' ~ '^[0-9]+$' then (d->>'PCountry')::int end;
  r.kycmain_pstate               := case when d->>'PState' ~ '^[0-9]+$' then (d->>'PState')::int end;
  r.kycmain_pcity                := case when d->>'PCity' ~ '^[0-9]+$' then (d->>'PCity')::int end;
  r.kycmain_pstateother          := d->>'PStateOther';
  r.kycmain_pdisttrict           := d->>'KYCMain_PDisttrict';
  r.kycmain_paddresstype         := nullif(d->>'KYCMain_PAddressType', '');
  r.kycmain_paddressproof        := nullif(d->>'PAddressPrf', '');
  r.kycmain_paddressproofother   := d->>'POthrAddressPrf';
  r.kycmain_paddressproofvalidity := kra_draft_date(d->>'PAddressPrfValidDt');
  r.kycmain_address_type         := nullif(d->>'Master_KYCMain_Address_Type', '');
  r.kycmain_gaincome             := nullif(d->>'GrsAnlIncm', '');
  r.kycmain_networth             := case when btrim(d->>'NetWrth') ~ '^-?[0-9]+(\.[0-9]+)?$' then btrim(d->>'NetWrth')::numeric end;
  r.kycmain_networthdate         := kra_draft_date(d->>'NetWrthDt');
  r.kycmain_occupation           := nullif(d->>'Occupation', '');
  r.kycmain_occupationother      := d->>'OccupationOthr';
  r.kycmain_occupationdetails    := d->>'OccupationDetails';
  r.kycmain_pep                  := nullif(d->>'PEP', '');
  r.kycmain_otherinfo            := d->>'OtherInfo';
  r.kycmain_forexservices        := nullif(d->>'ForexServces', '');
  r.kycmain_gaming               := nullif(d->>'Gaming', '');
  r.kycmain_moneylending         := nullif(d->>'MoneyLending', '');
  r.kycmain_ipvdone              := nullif(d->>'IPVDone', '');
  r.kycmain_ipvdoneby            := nullif(d->>'IPVDoneby', '');
  r.kycmain_ipvdate              := kra_draft_date(d->>'IPVDt');
  r.kycmain_ipvcontacttype       := nullif(d->>'IPVContactType', '');
  r.kycmain_relationwithbroker   := d->>'RelatnWthBrokr';
  r.kycmain_existingclient       := nullif(d->>'ExistingClient', '');
  r.kycmain_entryprofilestatus   := nullif(d->>'EntryProfileStatus', '');
  r.kycmain_entrytype            := coalesce(nullif(d->>'EntryType', ''), p_entrytype);
  -- The document viewer may store '0_' with the marked images here; the column keeps its first 5 characters.
  r.kycmain_isdocverified        := left(nullif(d->>'IsDocVerified', ''), 5);
  r.kycmain_isdocverifiedcontactperson := left(nullif(d->>'IsDocVerifiedContactPerson', ''), 5);
  r.kycmain_verifyuser           := nullif(d->>'VerifyUser', '');
  r.kycmain_branchid             := case when d->>'BranchID' ~ '^[0-9]+$' then (d->>'BranchID')::int end;
  r.kycmain_applicant_name_update_flag          := nullif(d->>'Applicant_Name_Update_Flag', '');
  r.kycmain_personal_entity_details_update_flag := nullif(d->>'Personal_Entity_Details_Update_Flag', '');
  r.kycmain_address_details_update_flag         := nullif(d->>'Address_Details_Update_Flag', '');
  r.kycmain_contact_details_update_flag         := nullif(d->>'Contact_Details_Update_Flag', '');
  r.kycmain_remarks_update_flag                 := nullif(d->>'Remarks_Update_Flag', '');
  r.kycmain_kyc_verification_update_flag        := nullif(d->>'KYC_Verification_Update_Flag', '');
  r.kycmain_identity_details_update_flag        := nullif(d->>'Identity_Details_Update_Flag', '');
  r.kycmain_related_person_details_flag         := nullif(d->>'Related_Person_Details_Flag', '');
  r.kycmain_controlling_person_details_flag     := nullif(d->>'Controlling_Person_Details_Flag', '');
  r.kycmain_image_details_update_flag           := nullif(d->>'Image_Details_Update_Flag', '');
  r.kycmain_accountholdertypeflag := case when d->>'Master_KYCMain_AccountHolderTypeFlag' ~ '^[0-9]+$' then (d->>'Master_KYCMain_AccountHolderTypeFlag')::int end;
  r.kycmain_accountholdertype     := case when d->>'Master_KYCMain_AccountHolderType' ~ '^[0-9]+$' then (d->>'Master_KYCMain_AccountHolderType')::int end;
  r.kycmain_accounttype           := case when d->>'KYCMain_AccountType' ~ '^[0-9]+$' then (d->>'KYCMain_AccountType')::int end;
  r.kycmain_countryofincorporation          := nullif(d->>'KYCMain_CountryofIncorporation', '');
  r.kycmain_countryofresidenceaspertaxlaws  := nullif(d->>'KYCMain_CountryofresidenceasperTaxLaws', '');
  r.kycmain_identificationtype              := nullif(d->>'KYCMain_IdentificationType', '');
  r.kycmain_tax_identification_number       := nullif(d->>'KYCMain_Tax_Identification_Number', '');
  r.kycmain_tin_issuing_country             := nullif(d->>'KYCMain_TIN_Issuing_Country', '');
  r.kycmain_residentialstatus               := nullif(d->>'KYCMain_ResidentialStatus', '');
  r.kycmain_tax_applicantresidentflag       := nullif(d->>'KYCMain_Tax_applicantresidentFlag', '');
  r.kycmain_tax_jurisdictionofresidence     := nullif(d->>'KYCMain_Tax_Jurisdictionofresidence', '');
  r.kycmain_resident_taxidentificationnumber := nullif(d->>'KYCMain_Resident_TaxIdentificationNumber', '');
  r.kycmain_countryofbirth                  := nullif(d->>'KYCMain_CountryofBirth', '');
  r.kycmain_cityplaceofbirth                := d->>'KYCMain_CityPlaceofBirth';
  r.kycmain_identitynumber                  := d->>'kycmain_IdentityNumber';
  r.kycmain_jdaddressflag        := nullif(d->>'KYCMain_JDAddressFlag', '');
  r.kycmain_jdaddresstype        := nullif(d->>'KYCMain_JDAddressType', '');
  r.kycmain_jdaddress1           := d->>'KYCMain_JDAddress1';
  r.kycmain_jdaddress2           := d->>'KYCMain_JDAddress2';
  r.kycmain_jdaddress3           := d->>'KYCMain_JDAddress3';
  r.kycmain_jdcity               := nullif(d->>'KYCMain_JDCity', '');
  r.kycmain_jdstate              := nullif(d->>'KYCMain_JDState', '');
  r.kycmain_jdcountry            := nullif(d->>'KYCMain_JDCountry', '');
  r.kycmain_jddistrict           := d->>'KYCMain_JDDistrict';
  r.kycmain_jdzip                := d->>'KYCMain_JDZip';
  r.kycmain_jdaddressproof       := nullif(d->>'KYCMain_JDAddressProof', '');
  r.kycmain_jdaddressproofvaliddate := kra_draft_date(d->>'KYCMain_JDAddressProofValidDate');

  -- An edited application is written back as its new version under the same id.
  delete from master_kycmain where kycmain_id = r.kycmain_id;
  insert into master_kycmain select r.*;

  -- Related persons: replaced by those of the partner file.
  delete from master_kycdetail where kycdetail_mainid = r.kycmain_id;
  if nullif(btrim(p_krarecordxml), '') is not null and lower(btrim(p_krarecordxml)) <> 'null' then
    insert into master_kycdetail (kycdetail_mainid, kycdetail_name, kycdetail_dinuid, kycdetail_pan,
        kycdetail_address1, kycdetail_address2, kycdetail_address3, kycdetail_pin, kycdetail_country,
        kycdetail_state, kycdetail_stateother, kycdetail_city, kycdetail_ophone, kycdetail_rphone,
        kycdetail_mobile, kycdetail_email, kycdetail_relationship, kycdetail_pep, kycdetail_ipvdone,
        kycdetail_ipvdate, kycdetail_ipvdoneby, kycdetail_ipvcontacttype, kycdetail_relationwithbroker,
        kycdetail_contrllingperson, kycdetail_rpersonprefix, kycdetail_rpersonmiddlename,
        kycdetail_rpersonlastname, kycdetail_rpersonfatherprefix, kycdetail_rpersonfatherfirstname,
        kycdetail_rpersonfathermiddle, kycdetail_rpersonfatherlastname, kycdetail_rpersonmotherprefix,
        kycdetail_rpersonmotherfirstname, kycdetail_rpersonmothermiddle, kycdetail_rpersonmotherlastname,
        kycdetail_rpersonfatherorspousenameflag)
    select r.kycmain_id, p->>'Name', p->>'DinUid', p->>'PAN',
           p->>'Address1', p->>'Address2', p->>'Address3', p->>'PIN',
           case when p->>'Country' ~ '^[0-9]+$' then (p->>'Country')::int end,
           case when p->>'State' ~ '^[0-9]+$' then (p->>'State')::int end,
           p->>'StateOther',
           case when p->>'City' ~ '^[0-9]+$' then (p->>'City')::int end,
           p->>'OPhone', p->>'RPhone', p->>'Mobile', p->>'Email',
           case when p->>'RelationshipApli' ~ '^[0-9]+$' then (p->>'RelationshipApli')::int end,
           case when p->>'PeP' ~ '^[0-9]+$' then (p->>'PeP')::int end,
           case when coalesce(p->>'IPVDoneBy', '') in ('', '0') then 'N' else 'Y' end,
           kra_draft_date(p->>'IPVDate'), nullif(p->>'IPVDoneBy', ''), nullif(p->>'IPVContactType', ''),
           p->>'RelationWithBroker',
           -- 'True'/'False': the page reads it back with Convert.ToBoolean.
           case when p->>'KYCDetail_ContrllingPerson' = 'Y' then 'True' else 'False' end,
           p->>'KYCDetail_RPersonPrefix', p->>'KYCDetail_RPersonMiddleName', p->>'KYCDetail_RPersonLastName',
           p->>'KYCDetail_RPersonFatherPrefix', p->>'KYCDetail_RPersonFatherFirstName',
           p->>'KYCDetail_RPersonFatherMiddle', p->>'KYCDetail_RPersonFatherLastName',
           p->>'KYCDetail_RPersonMotherPrefix', p->>'KYCDetail_RPersonMotherFirstName',
           p->>'KYCDetail_RPersonMotherMiddle', p->>'KYCDetail_RPersonMotherLastName',
           nullif(p->>'KYCDetail_RPersonFatherorSpouseNameFlag', '')
      from (select x.n, jsonb_object_agg(f.k, coalesce(f.v, '')) p
              from xmltable('/NewDataSet/KRARecord' passing xmlparse(document p_krarecordxml)
                            columns n for ordinality, rec xml path '.') x,
                   xmltable('/*/*' passing x.rec columns k text path 'local-name(.)', v text path '.') f
             group by x.n) q
     order by q.n;
  end if;

  -- The form number handed out by Update_KRADocID now belongs to this application.
  update trans_kradocid set kradoc_applicationno = r.kycmain_applicationno
   where kradoc_companyid = r.kycmain_companyid and kradoc_docno = r.kycmain_docno and kradoc_applicationno is null;

  open c1 for select r.kycmain_id as "KYCMain_ID", r.kycmain_applicationno::text as "ApplicationNo";
  return next c1;
end;
$$;
