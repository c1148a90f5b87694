-- Tables of the KRA pages on PostgreSQL (standing in for the SQL Server database of the larger program).
-- Names unquoted (PostgreSQL folds them to lower case; the code's column lookups are case-insensitive).
-- Columns: those the code's SQL names, plus those the procedures (db/procedures/*.sql) need to keep a
-- KYC application from draft to export and trading account.

-- SQL Server compares text case-insensitively; the export page sorts the KRAs by their short names in
-- lower and upper case ('ndml', 'CVL'), so that column uses this collation (it takes no LIKE).
create collation if not exists ci (provider = icu, locale = 'und-u-ks-level2', deterministic = false);

------------------------------------------------------------------ users, companies, branches, menu
-- Users. user_activity: the menu (tbl_trans_menu.mnu_id) the user has open now; the export page is
-- locked while another active user (user_status = 1) has its menu open.
-- user_EntryProfileType: F, P, M or C (the draft file names carry it); user_lastsegment: the segment
-- recorded with exported files.
create table tbl_master_user (
  user_id               serial primary key,
  user_name             varchar(100) not null,
  user_loginId          varchar(50)  not null unique,
  user_status           int default 1,
  user_activity         int,
  user_lastsegment      int default 1,
  user_EntryProfileType varchar(2) default 'F'
);
-- The companies (cmp_internalid) and branches (branch_id) a user may work with: the sign-in builds
-- the session's userCompanyHierarchy and userbranchHierarchy from these.
create table tbl_trans_userCompany (
  ucm_userId    int not null,
  ucm_companyId varchar(20) not null
);
create table tbl_trans_userBranch (
  ubr_userId   int not null,
  ubr_branchId int not null
);
create table tbl_trans_menu (
  mnu_id       serial primary key,
  mnu_menuName varchar(100),
  mnu_menuLink varchar(200)
);
-- cmp_KRAIntermediaryID: the company's id at the KRAs (export refuses a company without one).
create table tbl_master_company (
  cmp_id                serial primary key,
  cmp_internalid        varchar(20) not null unique,
  cmp_Name              varchar(200),
  cmp_KRAIntermediaryID varchar(50)
);
create table tbl_master_branch (
  branch_id          serial primary key,
  branch_code        varchar(20),
  branch_description varchar(200)
);

------------------------------------------------------------------ places
create table tbl_master_country (
  cou_id      serial primary key,
  cou_country varchar(100),
  cou_code    varchar(5)
);
create table tbl_master_state (
  id         serial primary key,
  state      varchar(100),
  state_code varchar(5)
);
create table tbl_master_city (
  city_id   serial primary key,
  city_name varchar(100)
);

------------------------------------------------------------------ contacts (clients, employees, sub brokers ...)
-- cnt_contactType: CL client, or the prefix of tbl_master_contactType (EM employee, SB sub broker, ...).
-- A client made from an approved application (KraCreateTradingAccAll) gets cnt_ucc and a
-- tbl_master_contactExchange row (crg_tcode = trading code); cnt_kycMainId links it to the application.
create table tbl_master_contact (
  cnt_id            serial primary key,
  cnt_internalId    varchar(20) not null unique,
  cnt_contactType   varchar(5),
  cnt_firstName     varchar(100),
  cnt_middleName    varchar(100),
  cnt_lastName      varchar(100),
  cnt_designation   int,
  cnt_ucc           varchar(20),
  cnt_branchid      int,
  cnt_companyId     varchar(20),
  cnt_clientType    varchar(2),
  cnt_dob           timestamp,   -- of a non-individual: its date of incorporation
  cnt_sex           varchar(2),
  cnt_maritalStatus varchar(2),
  cnt_namePrefix    varchar(10),
  cnt_fatherName    varchar(100),
  cnt_motherName    varchar(100),
  cnt_taxStatus     varchar(100),  -- the tax status's name and code, as the registration form lists them
  cnt_taxStatusId   varchar(5),
  cnt_pan           varchar(20),
  cnt_profession    int,
  cnt_annualIncome  int,
  cnt_kycMainId     int,
  CreateDate        timestamp default localtimestamp,
  CreateUser        int
);
create table tbl_master_contactExchange (
  crg_id        serial primary key,
  crg_cntid     varchar(20),
  crg_tcode     varchar(20),
  crg_company   varchar(20),
  crg_regisDate timestamp,
  CreateDate    timestamp default localtimestamp,
  CreateUser    int
);
-- Addresses, phones and e-mails of a contact (existing clients' details for a new application).
-- add_addressType: Residence, Correspondence, Registered, Permanent; phf_type: Office, Residence, Mobile, Fax.
create table tbl_master_address (
  add_id          serial primary key,
  add_cntId       varchar(20),
  add_addressType varchar(30),
  add_address1    varchar(200),
  add_address2    varchar(200),
  add_address3    varchar(200),
  add_city        int,
  add_state       int,
  add_country     int,
  add_pin         varchar(10)
);
create table tbl_master_phonefax (
  phf_id          serial primary key,
  phf_cntId       varchar(20),
  phf_type        varchar(20),
  phf_phoneNumber varchar(30)
);
create table tbl_master_email (
  eml_id    serial primary key,
  eml_cntId varchar(20),
  eml_email varchar(100)
);
create table tbl_master_designation (
  deg_id          serial primary key,
  deg_designation varchar(100)
);
create table tbl_master_contactType (
  cnttpy_id          serial primary key,
  cnttpy_contactType varchar(100),
  cnt_prefix         varchar(5)
);
-- Client groups (gpm_Type: the kind of grouping, listed by the registration page) and members.
create table tbl_master_groupmaster (
  gpm_id          serial primary key,
  gpm_Description varchar(100),
  gpm_Type        varchar(50)
);
create table tbl_trans_group (
  grp_id          serial primary key,
  grp_contactId   varchar(20),
  grp_groupMaster int
);
create table tbl_master_profession (
  pro_id             serial primary key,
  pro_professionName varchar(100)
);

------------------------------------------------------------------ documents
-- Document types; dty_mandatory = 1 marks the ones an application must carry;
-- dty_applicableFor: 'Customer/Client' or 'ContactPerson'.
create table tbl_master_documentType (
  dty_id            serial primary key,
  dty_documentType  varchar(100),
  dty_mandatory     int default 0,
  dty_applicableFor varchar(50)
);
-- Documents of a contact (doc_contactId = cnt_internalId); doc_source: the file under KRA/KRADoc.
create table tbl_master_document (
  doc_id             serial primary key,
  doc_contactId      varchar(20),
  doc_documentTypeId int,
  doc_documentName   varchar(200),
  doc_source         varchar(300),
  doc_buildingId     int,
  doc_Floor          varchar(20),
  doc_RoomNo         varchar(20),
  doc_CellNo         varchar(20),
  doc_FileNo         varchar(20),
  CreateDate         timestamp default localtimestamp,
  CreateUser         int,
  doc_receivedate    timestamp,
  doc_Note1          varchar(200),
  doc_Note2          varchar(200)
);

------------------------------------------------------------------ KYC masters (lists of the registration form)
-- *_CVLID, *_DotExID, *_NDMLId: the code of the entry at each KRA (the form lists entries with one).
create table Master_AccountHolderType (
  AccountTypeId           serial primary key,
  AccountTypeDescription  varchar(100),
  AccountTypeTypeOfRecord int            -- 0 not applicable, 1 US reportable, 2 other reportable
);
create table Master_AnnualIncome (
  AnnualIncome_ID          int primary key,
  AnnualIncome_Description varchar(100),
  AnnualIncome_CVLID       varchar(10),
  AnnualIncome_DotExID     varchar(10),
  AnnualIncome_NDMLId      varchar(10)
);
create table Master_PANExemptCategory (
  PANExemptCategory_id          serial primary key,
  PANExemptCategory_Description varchar(200),
  PanExemptCategory_CVLID       varchar(10),
  PanExemptCategory_DotExID     varchar(10),
  PanExemptCategory_NDMLId      varchar(10)
);
create table Master_IdentityProof (
  IdentityProof_ID          serial primary key,
  IdentityProof_Description varchar(200),
  IdentityProof_CVLID       varchar(10),
  IdentityProof_DotExID     varchar(10),
  IdentityProof_NDMLId      varchar(10)
);
create table Master_AddressProof (
  AddressProof_ID          serial primary key,
  AddressProof_Description varchar(200),
  AddressProof_CVLID       varchar(10),
  AddressProof_DotExID     varchar(10),
  AddressProof_NDMLId      varchar(10)
);
create table Master_NRIStatusProof (
  NRIStatusProof_ID          serial primary key,
  NRIStatusProof_Description varchar(200)
);
create table Master_PoliticalConnection (
  PoliticalConnection_ID          serial primary key,
  PoliticalConnection_Description varchar(100)
);
create table Master_KRAIdentification (
  IdentificationCode     varchar(5) primary key,
  IdentificationCategory varchar(100)
);

------------------------------------------------------------------ KRAs and settings
-- The KRAs (KYC registration agencies); KycRA_ID is Kycmain_kraID of an exported application.
create table Master_KycRA (
  KycRA_ID        int primary key,
  KycRA_ShortName varchar(20) collate ci
);
-- Per-agency settings; KRA_Agency = KycRA_ID. KRA_IntermediaryID (FI code) and BranchCode name CKYC files.
create table Config_KRA (
  KRA_ID             serial primary key,
  KRA_Agency         int,
  KRA_IntermediaryID varchar(50),
  BranchCode         varchar(20)
);
-- Static lists per KRA (KRAStaticData_Type 'Intermediary Role': the roles listed by the export page).
create table Config_KRAStaticData (
  KRAStaticData_ID    serial primary key,
  KRAStaticData_Type  varchar(50),
  KRAStaticData_Value varchar(100),
  KRAStaticData_Code  varchar(10),
  KRAStaticData_KRAId int
);
-- GS_UCCPATTERN (segment 998): GlobalSettings_DefaultNarration 'Auto' or 'Manual' (how UCCs are made),
-- GlobalSettings_Value the UCC pattern: letters kept as the prefix, the zeros the width of the number.
create table config_Globalsettings (
  GlobalSettings_ID               serial primary key,
  GlobalSettings_SegmentID        int,
  GlobalSettings_Name             varchar(50),
  GlobalSettings_Value            varchar(100),
  GlobalSettings_DefaultNarration varchar(200)
);
-- Files written by the export page, one per batch (ExportFiles_Type 'KRA_' + KRA short name).
create table Trans_ExportFiles (
  ExportFiles_ID             serial primary key,
  ExportFiles_Segment        varchar(10),
  ExportFiles_BatchNumber    int,
  ExportFiles_Type           varchar(30),
  ExportFiles_Name           varchar(200),
  ExportFiles_Path           varchar(300),
  ExportFiles_CreateUser     int,
  ExportFiles_CreateDateTime timestamp
);

------------------------------------------------------------------ KYC applications
-- Master_KYCMain: one row per submitted application (KRA_Insert_RegistrationForm writes the draft's
-- fields here). Draft field (KRA_Pages_RegistrationForm.WriteIntoXML) -> column:
--   ClientSource KYCMain_Source, ClientType KYCMain_ClientType (I/N), CompanyID KYCMain_CompanyID
--   (cmp_internalid), FormNo KYCMain_DocNo, ClntID KYCMain_ClientID (existing client's cnt_internalId),
--   ApplicatnNo KYCMain_ApplicationNo, ApplicatnDt KYCMain_ApplicationDate, ClntUCC KYCMain_UCC,
--   FName/MName/LName KYCMain_FirstName/MiddleName/LastName, FatherName KYCMain_FatherSpouseName,
--   MrgStatus KYCMain_MaritalStatus, DOB KYCMain_DOB, Nationality KYCMain_Nationality ('01') or
--   KYCMain_NationalityOther, Status KYCMain_TaxStatus, NRIStatusPrf KYCMain_NRIStatusProof,
--   SatusOthr KYCMain_TaxStatusCompOther, PanExmpt KYCMain_PANExempt, PanNo KYCMain_PAN,
--   CompnyRegNO KYCMain_CompRegn, CommencemntDt KYCMain_BusinessComDate, PanExmptPrf KYCMain_PanExemptProof,
--   IdPrf(Othr) KYCMain_IdentityProof(Other), Adrs1..3/Pin/Country/State/City KYCMain_CAddress1..3/CPin/
--   CCountry/CState/CCity, StateOther KYCMain_CStateOther, OfcPhn KYCMain_OPhone, ResPhn KYCMain_RPhone,
--   AddressPrf/OthrAddressPrf/AddressPrfValidDt KYCMain_CAddressProof/CAddressProofOther/CAddressProofValidity,
--   AdrsSame KYCMain_CPSame, PAdrs1..3/PPin/PCountry/PState/PCity/PStateOther/PAddressPrf/POthrAddressPrf/
--   PAddressPrfValidDt KYCMain_PAddress1..3/PPin/PCountry/PState/PCity/PStateOther/PAddressProof/
--   PAddressProofOther/PAddressProofValidity, GrsAnlIncm KYCMain_GAIncome, NetWrth(Dt) KYCMain_NetWorth(Date),
--   Occupation/OccupationOthr/OccupationDetails KYCMain_Occupation/OccupationOther/OccupationDetails,
--   PEP KYCMain_PeP, ForexServces KYCMain_ForexServices, IPVDone/IPVDoneby/IPVDt/IPVContactType
--   KYCMain_IPVDone/IPVDoneBy/IPVDate/IPVContactType, RelatnWthBrokr KYCMain_RelationWithBroker,
--   CreatedBy KYCMain_CreateUser, CreateDateTime KYCMain_CreateDateTime, BranchID KYCMain_BranchID,
--   FlagFatherOrSpouse KYCMain_FatherOrSpouseFlag, KYCMainApplicantMaiden* KYCMain_ApplicantMaiden*,
--   Master_KYCMain_AccountHolderType(Flag) KYCMain_AccountHolderType(Flag), Master_KYCMain_Address_Type
--   KYCMain_Address_Type; the *_Update_Flag / *_Flag fields KYCMain_<field>; fields already named
--   KYCMain_* keep their names. Other fields: same name with KYCMain_ prefix.
-- Workflow: KYCMain_AuthUser1..3 / KYCMain_AuthDateTime1..3 the three approvers (KraAuthentication;
-- authorized when all three are set); KYCMain_ExportDateTime/ExportUser/BatchNumber/Kycmain_kraID the
-- export (Kra_Export_Fetch; cleared when a batch is cancelled); KYCMain_ContactID/KYCMain_UCC the
-- trading account made by KraCreateTradingAccAll.
create table Master_KYCMain (
  KYCMain_ID                          serial primary key,
  KYCMain_Source                      varchar(2),
  KYCMain_ClientType                  varchar(2),
  KYCMain_CompanyID                   varchar(20),
  KYCMain_DocNo                       varchar(30),
  KYCMain_ClientID                    varchar(20),
  KYCMain_ApplicationNo               varchar(30),
  KYCMain_ApplicationDate             timestamp,
  KYCMain_UCC                         varchar(20),
  KYCMain_ApplicantPrefix             varchar(10),
  KYCMain_FirstName                   varchar(100),
  KYCMain_MiddleName                  varchar(100),
  KYCMain_LastName                    varchar(100),
  KYCMain_FatherSpouseName            varchar(100),
  KYCMain_FatherOrSpouseFlag          varchar(2),
  KYCMain_FatherOrSpousePrefix        varchar(10),
  KYCMain_FatherOrSpouseFirstName     varchar(100),
  KYCMain_FatherOrSpouseMiddleName    varchar(100),
  KYCMain_FatherOrSpouseLastName      varchar(100),
  KYCMain_ApplicantMaidenNamePrefix   varchar(10),
  KYCMain_ApplicantMaidenFirstName    varchar(100),
  KYCMain_ApplicantMaidenMiddleName   varchar(100),
  KYCMain_ApplicantMaidenLastName     varchar(100),
  KYCMain_Applicant_Mother_Name_Prefix  varchar(10),
  KYCMain_Applicant_Mothers_First_Name  varchar(100),
  KYCMain_Applicant_Mothers_Middle_Name varchar(100),
  KYCMain_Applicant_Mothers_Last_Name   varchar(100),
  KYCMain_Gender                      varchar(2),
  KYCMain_MaritalStatus               varchar(2),
  KYCMain_DOB                         timestamp,
  KYCMain_DateOfInCorp                timestamp,
  KYCMain_PlaceOfInCorp               varchar(100),
  KYCMain_Nationality                 varchar(5),
  KYCMain_NationalityOther            varchar(50),
  KYCMain_TaxStatus                   varchar(5),
  KYCMain_NRIStatusProof              varchar(5),
  KYCMain_TaxStatusCompOther          varchar(100),
  KYCMain_PANExempt                   varchar(2),
  KYCMain_PAN                         varchar(20),
  KYCMain_UID                         varchar(20),
  KYCMain_CompRegn                    varchar(50),
  KYCMain_BusinessComDate             timestamp,
  KYCMain_PanExemptProof              varchar(5),
  KYCMain_IdentityProof               varchar(5),
  KYCMain_IdentityProofOther          varchar(100),
  KYCMain_CAddress1                   varchar(200),
  KYCMain_CAddress2                   varchar(200),
  KYCMain_CAddress3                   varchar(200),
  KYCMain_CPin                        varchar(10),
  KYCMain_CCountry                    int,
  KYCMain_CState                      int,
  KYCMain_CCity                       int,
  KYCMain_CStateOther                 varchar(100),
  KYCMain_CDisttrict                  varchar(100),
  KYCMain_OPhone                      varchar(30),
  KYCMain_RPhone                      varchar(30),
  KYCMain_Mobile                      varchar(30),
  KYCMain_Fax                         varchar(30),
  KYCMain_EmailID                     varchar(100),
  KYCMain_CAddressProof               varchar(5),
  KYCMain_CAddressProofOther          varchar(100),
  KYCMain_CAddressProofValidity       timestamp,
  KYCMain_CPSame                      varchar(2),
  KYCMain_PAddress1                   varchar(200),
  KYCMain_PAddress2                   varchar(200),
  KYCMain_PAddress3                   varchar(200),
  KYCMain_PPin                        varchar(10),
  KYCMain_PCountry                    int,
  KYCMain_PState                      int,
  KYCMain_PCity                       int,
  KYCMain_PStateOther                 varchar(100),
  KYCMain_PDisttrict                  varchar(100),
  KYCMain_PAddressType                varchar(5),
  KYCMain_PAddressProof               varchar(5),
  KYCMain_PAddressProofOther          varchar(100),
  KYCMain_PAddressProofValidity       timestamp,
  KYCMain_Address_Type                varchar(5),
  KYCMain_GAIncome                    varchar(5),
  KYCMain_NetWorth                    numeric(18,2),
  KYCMain_NetWorthDate                timestamp,
  KYCMain_Occupation                  varchar(5),
  KYCMain_OccupationOther             varchar(100),
  KYCMain_OccupationDetails           varchar(500),
  KYCMain_PeP                         varchar(5),
  KYCMain_OtherInfo                   varchar(500),
  KYCMain_ForexServices               varchar(5),
  KYCMain_Gaming                      varchar(5),
  KYCMain_MoneyLending                varchar(5),
  KYCMain_IPVDone                     varchar(2),
  KYCMain_IPVDoneBy                   varchar(100),
  KYCMain_IPVDate                     timestamp,
  KYCMain_IPVContactType              varchar(5),
  KYCMain_RelationWithBroker          varchar(100),
  KYCMain_ExistingClient              varchar(2),
  KYCMain_EntryProfileStatus          varchar(2),
  KYCMain_EntryType                   varchar(10),
  KYCMain_IsDocVerified               varchar(5),
  KYCMain_IsDocVerifiedContactPerson  varchar(5),
  KYCMain_VerifyUser                  varchar(20),
  KYCMain_BranchID                    int,
  KYCMain_Applicant_Name_Update_Flag         varchar(2),
  KYCMain_Personal_Entity_Details_Update_Flag varchar(2),
  KYCMain_Address_Details_Update_Flag        varchar(2),
  KYCMain_Contact_Details_Update_Flag        varchar(2),
  KYCMain_Remarks_Update_Flag                varchar(2),
  KYCMain_KYC_Verification_Update_Flag       varchar(2),
  KYCMain_Identity_Details_Update_Flag       varchar(2),
  KYCMain_Related_Person_Details_Flag        varchar(2),
  KYCMain_Controlling_Person_Details_Flag    varchar(2),
  KYCMain_Image_Details_Update_Flag          varchar(2),
  KYCMain_AccountHolderTypeFlag       int,
  KYCMain_AccountHolderType           int,
  KYCMain_AccountType                 int,
  KYCMain_CountryofIncorporation      varchar(10),
  KYCMain_CountryofresidenceasperTaxLaws varchar(10),
  KYCMain_IdentificationType          varchar(10),
  KYCMain_Tax_Identification_Number   varchar(50),
  KYCMain_TIN_Issuing_Country         varchar(10),
  KYCMain_ResidentialStatus           varchar(10),
  KYCMain_Tax_applicantresidentFlag   varchar(5),
  KYCMain_Tax_Jurisdictionofresidence varchar(10),
  KYCMain_Resident_TaxIdentificationNumber varchar(50),
  KYCMain_CountryofBirth              varchar(10),
  KYCMain_CityPlaceofBirth            varchar(100),
  KYCMain_IdentityNumber              varchar(50),
  KYCMain_JDAddressFlag               varchar(5),
  KYCMain_JDAddressType               varchar(10),
  KYCMain_JDAddress1                  varchar(200),
  KYCMain_JDAddress2                  varchar(200),
  KYCMain_JDAddress3                  varchar(200),
  KYCMain_JDCity                      varchar(100),
  KYCMain_JDState                     varchar(100),
  KYCMain_JDCountry                   varchar(10),
  KYCMain_JDDistrict                  varchar(100),
  KYCMain_JDZip                       varchar(10),
  KYCMain_JDAddressProof              varchar(10),
  KYCMain_JDAddressProofValidDate     timestamp,
  KYCMain_CreateUser                  int,
  KYCMain_CreateDateTime              timestamp default localtimestamp,
  KYCMain_AuthUser1                   int,
  KYCMain_AuthDateTime1               timestamp,
  KYCMain_AuthUser2                   int,
  KYCMain_AuthDateTime2               timestamp,
  KYCMain_AuthUser3                   int,
  KYCMain_AuthDateTime3               timestamp,
  KYCMain_ExportDateTime              timestamp,
  KYCMain_ExportUser                  int,
  KYCMain_BatchNumber                 int,
  Kycmain_kraID                       int,
  KYCMain_ContactID                   varchar(20),
  KYCMain_TradingAccDateTime          timestamp,
  KYCMain_TradingAccUser              int
);
-- Master_KYCDetail: the related persons (partners, directors, ...) of a non-individual application
-- (draft KRAPartnerRecords_*), KYCDetail_MainID = Master_KYCMain.KYCMain_ID. Ids: KYCDetail_City/State/
-- Country as in the place tables, KYCDetail_PeP a PoliticalConnection_ID, KYCDetail_Relationship a pro_id,
-- KYCDetail_IPVDoneBy a cnt_internalId, KYCDetail_IPVContactType a cnt_prefix.
create table Master_KYCDetail (
  KYCDetail_ID                 serial primary key,
  KYCDetail_MainID             int not null,
  KYCDetail_Name               varchar(100),
  KYCDetail_DinUid             varchar(30),
  KYCDetail_PAN                varchar(20),
  KYCDetail_Address1           varchar(200),
  KYCDetail_Address2           varchar(200),
  KYCDetail_Address3           varchar(200),
  KYCDetail_PIN                varchar(10),
  KYCDetail_Country            int,
  KYCDetail_State              int,
  KYCDetail_StateOther         varchar(100),
  KYCDetail_City               int,
  KYCDetail_OPhone             varchar(30),
  KYCDetail_RPhone             varchar(30),
  KYCDetail_Mobile             varchar(30),
  KYCDetail_Email              varchar(100),
  KYCDetail_Relationship       int,
  KYCDetail_PeP                int,
  KYCDetail_IPVDone            varchar(2),
  KYCDetail_IPVDate            timestamp,
  KYCDetail_IPVDoneBy          varchar(20),
  KYCDetail_IPVContactType     varchar(5),
  KYCDetail_RelationWithBroker varchar(100),
  KYCDetail_ContrllingPerson   varchar(5),
  KYCDetail_RPersonPrefix      varchar(10),
  KYCDetail_RPersonMiddleName  varchar(100),
  KYCDetail_RPersonLastName    varchar(100),
  KYCDetail_RPersonFatherPrefix     varchar(10),
  KYCDetail_RPersonFatherFirstName  varchar(100),
  KYCDetail_RPersonFatherMiddle     varchar(100),
  KYCDetail_RPersonFatherLastName   varchar(100),
  KYCDetail_RPersonMotherPrefix     varchar(10),
  KYCDetail_RPersonMotherFirstName  varchar(100),
  KYCDetail_RPersonMotherMiddle     varchar(100),
  KYCDetail_RPersonMotherLastName   varchar(100),
  KYCDetail_RPersonFatherorSpouseNameFlag varchar(2)
);
-- Form numbers handed out by Update_KRADocID (one per company and application).
create table Trans_KRADocID (
  KRADoc_ID             serial primary key,
  KRADoc_CompanyID      varchar(20),
  KRADoc_DocNo          varchar(30),
  KRADoc_ApplicationNo  varchar(30),
  KRADoc_ClientType     varchar(2),
  KRADoc_CreateUser     int,
  KRADoc_CreateDateTime timestamp
);
