-- Master rows the KRA pages list, and three users (three approvals complete an application).

insert into tbl_master_company (cmp_internalid, cmp_Name, cmp_KRAIntermediaryID) values
  ('COR0000001', 'Eastern Securities Ltd', 'IN-DP-0001'),
  ('COR0000002', 'Eastern Commodities Ltd', 'IN-DP-0002'),
  ('COR0000003', 'Eastern Advisory Pvt Ltd', null);          -- no intermediary id: export refuses it

insert into tbl_master_branch (branch_code, branch_description) values
  ('HO',  'Head Office Kolkata'),
  ('HWH', 'Howrah Branch'),
  ('MUM', 'Mumbai Branch');

insert into tbl_trans_menu (mnu_menuName, mnu_menuLink) values
  ('KYC Registration Form',        '/KRA/RegistrationForm.aspx'),
  ('KYC Authorization',            '/KRA/KraAuthentication.aspx'),
  ('Export KYC Data For KRAs',     '/KRA/Kra_Export.aspx'),
  ('Create Trading Account',       '/KRA/KraCreateTradinAcc.aspx');

insert into tbl_master_user (user_name, user_loginId, user_status, user_activity, user_lastsegment, user_EntryProfileType) values
  ('Administrator',  'admin', 1, null, 1, 'F'),
  ('Second Checker', 'user2', 1, null, 1, 'F'),
  ('Third Checker',  'user3', 1, null, 1, 'F');
insert into tbl_trans_userCompany (ucm_userId, ucm_companyId)
  select u.user_id, c.cmp_internalid from tbl_master_user u cross join tbl_master_company c;
insert into tbl_trans_userBranch (ubr_userId, ubr_branchId)
  select u.user_id, b.branch_id from tbl_master_user u cross join tbl_master_branch b;

insert into tbl_master_country (cou_id, cou_country, cou_code) values
  (1, 'India', 'IN'), (2, 'United States', 'US'), (3, 'United Kingdom', 'GB'), (4, 'Singapore', 'SG');
insert into tbl_master_state (id, state, state_code) values
  (1, 'West Bengal', 'WB'), (2, 'Maharashtra', 'MH'), (3, 'Delhi', 'DL'),
  (4, 'Karnataka', 'KA'), (5, 'Tamil Nadu', 'TN');
insert into tbl_master_city (city_id, city_name) values
  (1, 'Kolkata'), (2, 'Howrah'), (3, 'Mumbai'), (4, 'Pune'), (5, 'New Delhi'),
  (6, 'Bengaluru'), (7, 'Chennai');
select setval('tbl_master_country_cou_id_seq', 4), setval('tbl_master_state_id_seq', 5),
       setval('tbl_master_city_city_id_seq', 7);

insert into tbl_master_contactType (cnttpy_contactType, cnt_prefix) values
  ('Sub Broker', 'SB'), ('Employee', 'EM'), ('Business Owner', 'BO'), ('Relationship Associate', 'RA');
insert into tbl_master_designation (deg_designation) values
  ('Manager'), ('Executive'), ('Partner'), ('Director');
insert into tbl_master_profession (pro_professionName) values
  ('Private Sector Service'), ('Public Sector Service'), ('Business'), ('Professional'),
  ('Agriculturist'), ('Retired'), ('Housewife'), ('Student'), ('Others');

-- Employees and sub brokers who do in-person verification (IPV), and two existing clients.
insert into tbl_master_contact (cnt_internalId, cnt_contactType, cnt_firstName, cnt_middleName, cnt_lastName,
    cnt_designation, cnt_ucc, cnt_branchid, cnt_companyId, cnt_clientType, cnt_dob, cnt_sex, cnt_maritalStatus,
    cnt_fatherName, cnt_pan, cnt_profession, cnt_annualIncome, CreateUser, cnt_namePrefix, cnt_motherName, cnt_taxStatus, cnt_taxStatusId) values
  ('EMA0000001', 'EM', 'Amit',   '', 'Sen',     1, null, 1, 'COR0000001', null, null, 'M', null, null, null, null, null, 1, null, null, null, null),
  ('EMA0000002', 'EM', 'Rina',   '', 'Ghosh',   2, null, 1, 'COR0000001', null, null, 'F', null, null, null, null, null, 1, null, null, null, null),
  ('SBA0000001', 'SB', 'Suresh', 'K', 'Das',    3, null, 2, 'COR0000001', null, null, 'M', null, null, null, null, null, 1, null, null, null, null),
  ('SBA0000002', 'SB', 'Sunita', '', 'Roy',     3, null, 2, 'COR0000001', null, null, 'F', null, null, null, null, null, 1, null, null, null, null),
  ('CLA0000001', 'CL', 'Rahul',  '', 'Mehta',   null, 'RM0001', 1, 'COR0000001', 'I', '1985-04-12', 'M', 'M', 'Vinod Mehta', 'ABCPM1234K', 1, 14, 1, 'Mr', 'Sita Mehta', 'Resident Individual', '1'),
  ('CLA0000002', 'CL', 'Priya',  '', 'Banerjee', null, 'PB0001', 2, 'COR0000001', 'I', '1990-09-30', 'F', 'S', 'Ashok Banerjee', 'BCDPB2345L', 4, 16, 1, 'Ms', 'Rita Banerjee', 'Non Resident', '29');
insert into tbl_master_contactExchange (crg_cntid, crg_tcode, crg_company, crg_regisDate, CreateUser) values
  ('CLA0000001', 'RM0001', 'COR0000001', '2020-01-10', 1),
  ('CLA0000002', 'PB0001', 'COR0000001', '2021-06-15', 1);
insert into tbl_master_address (add_cntId, add_addressType, add_address1, add_address2, add_address3, add_city, add_state, add_country, add_pin) values
  ('CLA0000001', 'Residence', '12 Park Street', 'Flat 4B', '', 1, 1, 1, '700016'),
  ('CLA0000001', 'Correspondence', '12 Park Street', 'Flat 4B', '', 1, 1, 1, '700016'),
  ('CLA0000002', 'Residence', '8 GT Road', '', '', 2, 1, 1, '711101');
insert into tbl_master_phonefax (phf_cntId, phf_type, phf_phoneNumber) values
  ('CLA0000001', 'Mobile', '9830000001'), ('CLA0000002', 'Mobile', '9830000002');
insert into tbl_master_email (eml_cntId, eml_email) values
  ('CLA0000001', 'rahul.mehta@example.com'), ('CLA0000002', 'priya.b@example.com');
insert into tbl_master_groupmaster (gpm_Description, gpm_Type) values
  ('Kolkata Retail', 'Family'), ('Howrah Retail', 'Family'), ('Premium', 'Relationship');
insert into tbl_trans_group (grp_contactId, grp_groupMaster) values
  ('CLA0000001', 1), ('CLA0000002', 2);

insert into tbl_master_documentType (dty_documentType, dty_mandatory, dty_applicableFor) values
  ('PAN Card',            1, 'Customer/Client'),
  ('Address Proof',       1, 'Customer/Client'),
  ('Photograph',          1, 'Customer/Client'),
  ('Identity Proof',      1, 'Customer/Client'),
  ('Bank Statement',      0, 'Customer/Client'),
  ('Partner PAN Card',    0, 'ContactPerson'),
  ('Partner Photograph',  0, 'ContactPerson');
insert into tbl_master_document (doc_contactId, doc_documentTypeId, doc_documentName, doc_source, CreateUser, doc_receivedate) values
  ('CLA0000001', 1, 'PAN Card', '1~1/CLA0000001_pan.png', 1, '2020-01-10'),
  ('CLA0000001', 2, 'Address Proof', '2~2/CLA0000001_address.png', 1, '2020-01-10'),
  ('CLA0000001', 3, 'Photograph', '3~3/CLA0000001_photo.png', 1, '2020-01-10');

insert into Master_AccountHolderType (AccountTypeDescription, AccountTypeTypeOfRecord) values
  ('Not Applicable', 0),
  ('US Person', 1), ('US Specified Person', 1),
  ('Reportable Person (other country)', 2), ('Passive NFE', 2);
insert into Master_AnnualIncome (AnnualIncome_ID, AnnualIncome_Description, AnnualIncome_CVLID, AnnualIncome_DotExID, AnnualIncome_NDMLId) values
  (12, 'Below 1 Lac',       '01', '01', '01'),
  (13, '1-5 Lac',           '02', '02', '02'),
  (14, '5-10 Lac',          '03', '03', '03'),
  (16, '10-25 Lac',         '04', '04', '04'),
  (17, '25 Lac - 1 Crore',  '05', '05', '05'),
  (18, 'More than 25 Lac',  '05', '05', '05'),
  (27, 'More than 1 Crore', '06', '06', '06');
insert into Master_PANExemptCategory (PANExemptCategory_Description, PanExemptCategory_CVLID, PanExemptCategory_DotExID, PanExemptCategory_NDMLId) values
  ('Sikkim Resident', '01', '01', '01'),
  ('Central / State Government and Court appointed officials', '02', '02', '02'),
  ('UN Entity / Multilateral agency', '03', '03', '03');
insert into Master_IdentityProof (IdentityProof_Description, IdentityProof_CVLID, IdentityProof_DotExID, IdentityProof_NDMLId) values
  ('Passport', '01', '01', '01'), ('Voter ID', '02', '02', '02'), ('Driving Licence', '03', '03', '03'),
  ('Aadhaar', '04', '04', '04'), ('PAN Card with photograph', '05', '05', '05');
insert into Master_AddressProof (AddressProof_Description, AddressProof_CVLID, AddressProof_DotExID, AddressProof_NDMLId) values
  ('Passport', '01', '01', '01'), ('Voter ID', '02', '02', '02'), ('Driving Licence', '03', '03', '03'),
  ('Aadhaar', '04', '04', '04'), ('Bank Statement', '05', '05', '05'), ('Electricity Bill', '06', '06', '06');
insert into Master_NRIStatusProof (NRIStatusProof_Description) values
  ('Passport with visa'), ('Overseas residence permit'), ('PIO / OCI card');
-- Ids and texts as the registration form's related persons name them (4, 5, 6).
insert into Master_PoliticalConnection (PoliticalConnection_ID, PoliticalConnection_Description) values
  (4, 'Not Applicable'), (5, 'Related to Politically Exposed Person'), (6, 'Politically Exposed Person');
insert into Master_KRAIdentification (IdentificationCode, IdentificationCategory) values
  ('A', 'Passport'), ('B', 'Election ID Card'), ('C', 'PAN Card'), ('D', 'ID Card'), ('E', 'Driving License'),
  ('Z', 'Others');

-- The KRAs (ids as the export page expects: it first lists the roles of KRA 2, and KRA 4 names its
-- files by FI code and branch code).
insert into Master_KycRA (KycRA_ID, KycRA_ShortName) values
  (1, 'CVL'), (2, 'NDML'), (3, 'DOTEX'), (4, 'CKYC');
insert into Config_KRA (KRA_Agency, KRA_IntermediaryID, BranchCode) values
  (1, 'CVL0001', 'HO'), (2, 'NDML0001', 'HO'), (3, 'DTX0001', 'HO'), (4, 'IN1234', 'KOL01');
insert into Config_KRAStaticData (KRAStaticData_Type, KRAStaticData_Value, KRAStaticData_Code, KRAStaticData_KRAId) values
  ('Intermediary Role', 'Stock Broker',           'SB', 1),
  ('Intermediary Role', 'Depository Participant', 'DP', 1),
  ('Intermediary Role', 'Stock Broker',           'SB', 2),
  ('Intermediary Role', 'Depository Participant', 'DP', 2),
  ('Intermediary Role', 'Mutual Fund',            'MF', 2),
  ('Intermediary Role', 'Stock Broker',           'SB', 3),
  ('Intermediary Role', 'Reporting Entity',       'RE', 4);

insert into config_Globalsettings (GlobalSettings_SegmentID, GlobalSettings_Name, GlobalSettings_Value, GlobalSettings_DefaultNarration) values
  (998, 'GS_UCCPATTERN', 'KL00000', 'Auto');
