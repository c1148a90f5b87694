/*
 * Loads and saves the identity section of a client registration draft through a single DevExpress
 * callback panel. The callback parameter picks one of three actions: store the section into the
 * draft file, copy an existing client's record into the form and into a fresh draft, or reload the
 * form from a draft for editing. Each action works out a relative XML path from page fields such
 * as AppliNo, CompanyID and _EntryProfileType. It then reads or writes that file through
 * oGenericXML and sets flags in CbpIdntty.JSProperties that the browser reads after the round
 * trip. The existing-client action checks each file-name part with IsFileNamePart before it
 * changes any page state.
 */
using System;
using System.Data;
using System.IO;
using DevExpress.Web;

public partial class KRA_Pages_RegistrationForm :System.Web.UI.Page, System.Web.UI.ICallbackEventHandler, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Handles every identity-panel callback. e.Parameter is split on '~': the first part chooses
    /// the action and the second carries its argument. For "SaveIdntty~X", IdentityStatus becomes
    /// "X". For "ExistingClientBindIdntty~A1", AppliNo becomes "A1". The action names are distinct
    /// strings, so at most one of the three if blocks runs, even though they are not chained with
    /// else.
    /// </summary>
    protected void CbpIdntty_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {      
        string[] split = e.Parameter.Split('~');
        string action = split[0];
        // All three client flags are cleared first so the browser sees only the flags set by this
        // request; a rejected or unmatched request returns with all three null.
        CbpIdntty.JSProperties["cpSaveIdntty"] = null;
        CbpIdntty.JSProperties["cpFetchExistingIdntty"] = null;
        CbpIdntty.JSProperties["cpIdnttySavedOrNot"] = null;
        if (action == "SaveIdntty")
        {
            
            // Marks the section as stored in the shared Identitys field; the edit branch later
            // tests the draft's Identitys column against "Y".
            Identitys = "Y";
            IdentityStatus = split[1];

            // The draft path is rebuilt on every save so a path left by an earlier branch is never
            // reused. With AppliNo "A1", CompanyID "C2", _EntryProfileType "P" and FormStatus
            // "Inserting", it becomes "../KRA/KRADoc/KRA_A1_C2_P_Inserting", which is the same
            // name the other two branches use.
            KraXMLPath = "../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus;
            WriteIntoXML();

            // Tells the browser the save step finished; it is set after WriteIntoXML returns, so
            // an exception there leaves the flag null.
            CbpIdntty.JSProperties["cpSaveIdntty"] = "T";


        }
        if (action == "ExistingClientBindIdntty")
        {
            // All three values that go into file names are checked before any field is assigned,
            // so a rejected request changes nothing. The selection ID is checked after '/' is
            // replaced with '-', which matches the form it takes in the path below. A null combo
            // value makes ToString throw before the check completes.
            if (!IsFileNamePart(split[1])
                || !IsFileNamePart(ComboCompany.Value.ToString())
                || !IsFileNamePart(txtSelectionID_hidden.Text.ToString().Replace("/", "-")))
            {
                return;
            }
            // AppliNo and CompanyID are shared page state; from here on they also name the draft
            // file that is written at the end of this branch.
            AppliNo = split[1];
            CompanyID = ComboCompany.Value.ToString();
			// These three binding calls run before any combo value below is assigned.
			BindCity();
			BindState();
			BindCountry();
            // A selection ID with '/' has each '/' turned into '-'. With PageNumber 3, "12/34"
            // gives "../KRA/KRADoc/KRARecordExistingClient_3_12-34". Without a '/', both branches
            // build the same string.
            if (txtSelectionID_hidden.Text.ToString().Contains("/"))
            {
                KraXMLPath = "../KRA/KRADoc/KRARecordExistingClient_" + PageNumber.ToString() + "_" + txtSelectionID_hidden.Text.ToString().Replace("/", "-");
            }
            else
            {
                KraXMLPath = "../KRA/KRADoc/KRARecordExistingClient_" + PageNumber.ToString() + "_" + txtSelectionID_hidden.Text.ToString();
            }
            
            // Only the first table is used, and ExistingClientRowID chooses the row. An index
            // outside the table's row count throws on the first guarded read.
            DataSet oDs = new DataSet();
            oDs = oGenericXML.ReadXml(KraXMLPath);
            // Each Columns.Contains guard leaves its control unchanged when the source file lacks
            // that column, so an older or partial record fills only the fields it has.
            if (oDs.Tables[0].Columns.Contains("ApplicantPrefix")) { txtApplicantPrefix.Text = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["ApplicantPrefix"]); }
            if (oDs.Tables[0].Columns.Contains("FName")) { TxtApplicntName.Text = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["FName"]); }            
            if (oDs.Tables[0].Columns.Contains("MName")) { TxtApplicntMidlName.Text = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["MName"]); }
            if (oDs.Tables[0].Columns.Contains("LName")) { TxtApplicntLstName.Text = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["LName"]); }
            if (oDs.Tables[0].Columns.Contains("kycmain_IdentityNumber")) { txtIdentityNo.Text = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["kycmain_IdentityNumber"]); }
            // "02" checks the spouse button and "01" checks the father button; any other value
            // leaves both as they were.
            if (oDs.Tables[0].Columns.Contains("FlagFatherOrSpouse"))
            {
                if (Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["FlagFatherOrSpouse"]) == "02") { btnSpouse.Checked = true; }
                if (Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["FlagFatherOrSpouse"]) == "01") { btnFather.Checked = true; }
            }
            if (oDs.Tables[0].Columns.Contains("FatherName")) 
            {
                // The single FatherName string is split on single spaces and mapped by part count.
                // "Mr Ram K Das" fills the prefix, first, middle and last fields, "Ram K Das"
                // skips the prefix, and "Ram Das" fills first and last. Five or more parts match
                // no case and leave the fields untouched. An empty string gives one empty part,
                // and a double space adds an empty part that counts toward the length.
                string[] FatherName = oDs.Tables[0].Rows[ExistingClientRowID]["FatherName"].ToString().Split(' ');
                if (FatherName.Length == 4)
                {
                    txtFatherPrefix.Text = FatherName[0];
                    txtFatherFirstName.Text = FatherName[1];
                    txtFatherMiddleName.Text = FatherName[2];
                    txtFatherLastName.Text = FatherName[3];
                }
                else if (FatherName.Length == 3)
                {
                    txtFatherFirstName.Text = FatherName[0];
                    txtFatherMiddleName.Text = FatherName[1];
                    txtFatherLastName.Text = FatherName[2];
                }
                else if (FatherName.Length == 2)
                {
                    txtFatherFirstName.Text = FatherName[0];                    
                    txtFatherLastName.Text = FatherName[1];
                }
                else if (FatherName.Length == 1)
                {
                    txtFatherFirstName.Text = FatherName[0];
                }
            }
            if (oDs.Tables[0].Columns.Contains("MotherName"))
            {
                // Same part-count mapping as the father's name, applied to the mother's fields.
                string[] MotherName = oDs.Tables[0].Rows[ExistingClientRowID]["MotherName"].ToString().Split(' ');
                if (MotherName.Length == 4)
                {
                    txtMotherNamePrefix.Text = MotherName[0];
                    txtMotherFirstName.Text = MotherName[1];
                    txtMotherMiddleName.Text = MotherName[2];
                    txtMotherLastName.Text = MotherName[3];
                }
                else if (MotherName.Length == 3)
                {
                    txtMotherFirstName.Text = MotherName[0];
                    txtMotherMiddleName.Text = MotherName[1];
                    txtMotherLastName.Text = MotherName[2];
                }
                else if (MotherName.Length == 2)
                {
                    txtMotherFirstName.Text = MotherName[0];
                    txtMotherLastName.Text = MotherName[1];
                }
                else if (MotherName.Length == 1)
                {
                    txtMotherFirstName.Text = MotherName[0];
                }
            }
            // These run after the FatherName split, so when the record also has separate
            // father/spouse columns, those values replace whatever the split filled in.
            if (oDs.Tables[0].Columns.Contains("FatherOrSpousePrefix")) { txtFatherPrefix.Text = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["FatherOrSpousePrefix"]); }
            if (oDs.Tables[0].Columns.Contains("FatherOrSpouseFirstName")) { txtFatherFirstName.Text = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["FatherOrSpouseFirstName"]); }
            if (oDs.Tables[0].Columns.Contains("FatherOrSpouseMiddleName")) { txtFatherMiddleName.Text = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["FatherOrSpouseMiddleName"]); }
            if (oDs.Tables[0].Columns.Contains("FatherOrSpouseLastName")) { txtFatherLastName.Text = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["FatherOrSpouseLastName"]); }

            if (oDs.Tables[0].Columns.Contains("KYCMainApplicantMaidenNamePrefix")) { txtMaidenNamePrefix.Text = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMainApplicantMaidenNamePrefix"]); }
            if (oDs.Tables[0].Columns.Contains("KYCMainApplicantMaidenFirstName")) { txtMaidenNameFirst.Text = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMainApplicantMaidenFirstName"]); }
            if (oDs.Tables[0].Columns.Contains("KYCMainApplicantMaidenMiddleName")) { txtMaidenNameMiddle.Text = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMainApplicantMaidenMiddleName"]); }
            if (oDs.Tables[0].Columns.Contains("KYCMainApplicantMaidenLastName")) { txtMaidenNameLast.Text = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMainApplicantMaidenLastName"]); }

            if (oDs.Tables[0].Columns.Contains("Gender"))
            {
                // Either "F" or "1" checks the female button, "M" the male one.
                if (Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["Gender"]) == "M") { rdMale.Checked = true; }
                if (Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["Gender"]) == "F") { rdFemale.Checked = true; }
                if (Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["Gender"]) == "1") { rdFemale.Checked = true; }
            }
            // The DOB text goes through Convert.ToDateTime. An empty or unparseable value throws
            // FormatException and ends the callback before the draft is written.
            if (oDs.Tables[0].Columns.Contains("DOB")) {  dobDt.Date= Convert.ToDateTime(oDs.Tables[0].Rows[ExistingClientRowID]["DOB"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("StatusID")) { ComboStatus.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["StatusID"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("Master_KYCMain_AccountHolderType")) { cmbAccHolderType.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["Master_KYCMain_AccountHolderType"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("Master_KYCMain_AccountHolderTypeFlag")) { cmbAccHolderTypeFlag.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["Master_KYCMain_AccountHolderTypeFlag"].ToString()); }

            if (oDs.Tables[0].Columns.Contains("KYCMain_AccountType")) { AccType.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_AccountType"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_CountryofIncorporation")) { cmbCountryOfIncorporation.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_CountryofIncorporation"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_CountryofresidenceasperTaxLaws")) { cmbCountryresidenceTaxLaws.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_CountryofresidenceasperTaxLaws"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_IdentificationType")) { cmdIdentificationType.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_IdentificationType"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_Tax_Identification_Number")) { txtTIN.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_Tax_Identification_Number"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_TIN_Issuing_Country")) { cmbTINCountry.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_TIN_Issuing_Country"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_ResidentialStatus")) { cmbResidentialStatus.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_ResidentialStatus"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_Tax_Jurisdictionofresidence")) { cmbJurisdictionofresidence.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_Tax_Jurisdictionofresidence"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_Resident_TaxIdentificationNumber")) { txtResidentTIN.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_Resident_TaxIdentificationNumber"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_CityPlaceofBirth")) { txtPlaceogBirth.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_CityPlaceofBirth"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_CountryofBirth")) { cmbCountryofBirth.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_CountryofBirth"].ToString()); }
            
            if (oDs.Tables[0].Columns.Contains("Master_KYCMain_Address_Type")) { cmbAddressType.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["Master_KYCMain_Address_Type"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_CDisttrict")) { txtLocDist.Text = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_CDisttrict"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_PDisttrict")) { txtPAdddist.Text = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_PDisttrict"].ToString()); }
            
            if (oDs.Tables[0].Columns.Contains("KYCMain_JDAddressFlag")) { cmbJDAddressType.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_JDAddressFlag"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_JDAddressProof")) { cmbJDCrpndsAdrs.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_JDAddressProof"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_JDAddressType")) { cmbJDAddType.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_JDAddressType"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_JDAddress1")) { txtJDAddress1.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_JDAddress1"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_JDAddress2")) { txtJDAddress2.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_JDAddress2"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_JDAddress3")) { txtJDAddress3.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_JDAddress3"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_JDCity")) { cmbJDCity.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_JDCity"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_JDCountry")) { cmbJDCountry.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_JDCountry"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_JDDistrict")) { txtJDDistrict.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_JDDistrict"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_JDZip")) { txtJDPin.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_JDZip"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_JDState")) { cmbJDState.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_JDState"].ToString()); }
            if (oDs.Tables[0].Columns.Contains("KYCMain_JDAddressProofValidDate")) { dateJDValidDt.Value = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["KYCMain_JDAddressProofValidDate"].ToString()); }

            // IdentityStatus takes the same StatusID that fed ComboStatus, so the page field and
            // the combo agree after the copy.
            if (oDs.Tables[0].Columns.Contains("StatusID")) { IdentityStatus = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["StatusID"]); }
			
			if (oDs.Tables[0].Columns.Contains("MrgStatusID"))
			{
				// "1" checks the married option and "2" the single one; other values leave both
				// buttons as they were.
				if (Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["MrgStatusID"]) == "1") { rdMrd.Checked = true; }
				if (Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["MrgStatusID"]) == "2") { rdSingl.Checked = true; }
			}
			
			if (oDs.Tables[0].Columns.Contains("PanCardNumber")) { TxtPan.Text = Convert.ToString(oDs.Tables[0].Rows[ExistingClientRowID]["PanCardNumber"]); }

            // The new draft is always written under the "_Inserting" name for this application,
            // company and profile type, whatever FormStatus is. The edit branch reads this same
            // name.
            KraXMLPath = "../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Inserting";
            // Fields, DataTypes and FieldValues are parallel arrays: position i of each describes
            // one column. Adding, removing or reordering a column means changing all three at the
            // same index, or values land under the wrong names.
            string[] Fields = { "ClientSource", "ClientType", "CompanyID", "FormNo", "ClntID", "ApplicatnNo", "ApplicatnDt", "ClntUCC", "Identitys", "FName", "MName", "LName", "FatherName", "Gender", "MrgStatus", "DOB", "DateOfInCorp", "PlaceOfInCorp", "Nationality", "Status", "NRIStatusPrf", "SatusOthr", "PanExmpt", "PanNo", "UID", "CompnyRegNO", "CommencemntDt", "PanExmptPrf", "IdPrf", "IdPrfOthr", "Addresses", "Adrs1", "Adrs2", "Adrs3", "Pin", "Country", "State", "City", "OfcPhn", "ResPhn", "Mobile", "Fax", "EmailID", "AddressPrf", "OthrAddressPrf", "AddressPrfValidDt", "AdrsSame","PAdrs1", "PAdrs2", "PAdrs3", "PPin", "PCountry", "PState", "PCity", "PAddressPrf", "POthrAddressPrf", "PAddressPrfValidDt", "OtherDetails", "GrsAnlIncm", "NetWrth", "NetWrthDt", "Occupation", "OccupationOthr", "OccupationDetails", "PEP", "OtherInfo", "ForexServces", "Gaming", "MoneyLending", "IPVDone", "IPVDoneby", "IPVDt", "RelatnWthBrokr","ExistingClient","EntryProfileStatus","EntryType","IsDocVerified", "IsDocVerifiedContactPerson", "CreatedBy", "CreateDateTime", "VerifyUser", "StateOther", "PStateOther", "IPVContactType", "BranchName", "BranchID" };
            // Every column is passed with the type code "S".
            string[] DataTypes = { "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S" };
            // Gender and MrgStatus are written as the identity save writes them, from the buttons
            // set above. Unlike the guarded reads above, this line indexes the row directly. A missing column
            // such as ClntUCC, Address1 or BranchID makes the DataRow indexer throw
            // ArgumentException. Fixed values include ClientSource "2", ExistingClient "Y",
            // EntryType "ADD" and "-1" for both verification flags. Identitys is left empty, so a
            // draft made here is not yet marked as saved. Most dates are formatted "MM-dd-yyyy",
            // but DOB and CreateDateTime use "dd-MMM-yyyy", whose month name depends on the
            // current culture. Dates taken from page editors are turned to text and parsed back
            // with Convert.ToDateTime before formatting.
            string[] FieldValues = { "2", oDs.Tables[0].Rows[ExistingClientRowID]["ClientType"].ToString(),CompanyID, oDs.Tables[0].Rows[ExistingClientRowID]["FormNo"].ToString(), oDs.Tables[0].Rows[ExistingClientRowID]["ClntID"].ToString(), AppliNo, Convert.ToDateTime(AppliDt.Date.ToString()).ToString("MM-dd-yyyy"), oDs.Tables[0].Rows[ExistingClientRowID]["ClntUCC"].ToString().Trim(), "", oDs.Tables[0].Rows[ExistingClientRowID]["FName"].ToString(), oDs.Tables[0].Rows[ExistingClientRowID]["MName"].ToString(), oDs.Tables[0].Rows[ExistingClientRowID]["LName"].ToString(), oDs.Tables[0].Rows[ExistingClientRowID]["FatherName"].ToString(), rdMale.Checked ? "M" : rdFemale.Checked ? "F" : "", rdMrd.Checked ? "M" : rdSingl.Checked ? "S" : "", Convert.ToDateTime(oDs.Tables[0].Rows[ExistingClientRowID]["DOB"].ToString()).ToString("dd-MMM-yyyy"), Convert.ToDateTime(IncorpDt.Date.ToString()).ToString("MM-dd-yyyy"), "", "",  oDs.Tables[0].Rows[ExistingClientRowID]["StatusID"].ToString(), "", "", "", oDs.Tables[0].Rows[ExistingClientRowID]["PanCardNumber"].ToString(), "", "", Convert.ToDateTime(ComncmntDt.Date.ToString()).ToString("MM-dd-yyyy"), "", "", "", "", oDs.Tables[0].Rows[ExistingClientRowID]["Address1"].ToString() ,  oDs.Tables[0].Rows[ExistingClientRowID]["Address2"].ToString() ,  oDs.Tables[0].Rows[ExistingClientRowID]["Address3"].ToString() , oDs.Tables[0].Rows[ExistingClientRowID]["CrpdsPin"].ToString() , oDs.Tables[0].Rows[ExistingClientRowID]["CrpdsCountry"].ToString() ,  oDs.Tables[0].Rows[ExistingClientRowID]["CrpdsState"].ToString() , oDs.Tables[0].Rows[ExistingClientRowID]["CrpdsCity"].ToString() , "" , "" , oDs.Tables[0].Rows[ExistingClientRowID]["PhoneMobile_Numbers"].ToString() , "" , oDs.Tables[0].Rows[ExistingClientRowID]["Email_Ids"].ToString() , "", "", Convert.ToDateTime(ValidDt.Date.ToString()).ToString("MM-dd-yyyy") , "" , oDs.Tables[0].Rows[ExistingClientRowID]["PAddress1"].ToString() , oDs.Tables[0].Rows[ExistingClientRowID]["PAddress2"].ToString() , oDs.Tables[0].Rows[ExistingClientRowID]["PAddress3"].ToString() , oDs.Tables[0].Rows[ExistingClientRowID]["RegPin"].ToString() , oDs.Tables[0].Rows[ExistingClientRowID]["RegCountry"].ToString() , oDs.Tables[0].Rows[ExistingClientRowID]["RegState"].ToString() , oDs.Tables[0].Rows[ExistingClientRowID]["RegCity"].ToString() , "" , "" , Convert.ToDateTime(ValidDtP.Date.ToString()).ToString("MM-dd-yyyy") , "" , "" , "", Convert.ToDateTime(IncmDt.Date.ToString()).ToString("MM-dd-yyyy"), oDs.Tables[0].Rows[ExistingClientRowID]["ProffessionID"].ToString() , "" , "", "", "", "", "", "", "", "", Convert.ToDateTime(IpvDt.Date.ToString()).ToString("MM-dd-yyyy") , "", "Y", _EntryProfileType, "ADD", "-1", "-1", _UserID, Convert.ToDateTime(oDs.Tables[0].Rows[ExistingClientRowID]["CreateDateTime"].ToString()).ToString("dd-MMM-yyyy"), "", "", "", "", oDs.Tables[0].Rows[ExistingClientRowID]["BranchName"].ToString(), oDs.Tables[0].Rows[ExistingClientRowID]["BranchID"].ToString() };
            string Command = "KRA";
            // The draft is written with command "KRA". cpFetchExistingIdntty is set only after the
            // write returns, so the browser sees "T" only when both the read and the write got
            // through.
            oGenericXML.Update_XML(KraXMLPath, Fields, DataTypes, FieldValues, Command, "", "1");
            CbpIdntty.JSProperties["cpFetchExistingIdntty"] = "T";
        }
        // Reloads the form from the first row of the draft; no file-name check runs here because
        // AppliNo and CompanyID come from page state, not from the parameter.
        if (action == "BindForEditIdntty")
        {
            // Same "_Inserting" path as the one the existing-client branch writes, so a draft
            // created from an existing client can be reopened here.
            KraXMLPath = "../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID  + "_" + _EntryProfileType + "_Inserting";
            DataSet oDs = new DataSet();
            oDs = oGenericXML.ReadXml(KraXMLPath);
            if (oDs.Tables[0].Columns.Contains("ApplicantPrefix")) { txtApplicantPrefix.Text = Convert.ToString(oDs.Tables[0].Rows[0]["ApplicantPrefix"]); }
            // Apart from ApplicantPrefix, the name columns are read without a guard, so the draft
            // must contain FName, MName and LName or the indexer throws.
            TxtApplicntName.Text = Convert.ToString(oDs.Tables[0].Rows[0]["FName"]);
            TxtApplicntMidlName.Text = Convert.ToString(oDs.Tables[0].Rows[0]["MName"]);
            TxtApplicntLstName.Text = Convert.ToString(oDs.Tables[0].Rows[0]["LName"]);
            
            // The father/spouse, mother and maiden-name fields are all loaded only when
            // FlagFatherOrSpouse exists. Inside the block, each of those columns is read directly
            // and must exist.
            if (oDs.Tables[0].Columns.Contains("FlagFatherOrSpouse"))
            {
                if (Convert.ToString(oDs.Tables[0].Rows[0]["FlagFatherOrSpouse"]) == "01") 
                {
                    btnFather.Checked = true;
                }
                if (Convert.ToString(oDs.Tables[0].Rows[0]["FlagFatherOrSpouse"]) == "02") 
                {
                    btnSpouse.Checked = true;
                }
                txtFatherPrefix.Text = oDs.Tables[0].Rows[0]["FatherOrSpousePrefix"].ToString();
                txtFatherFirstName.Text = oDs.Tables[0].Rows[0]["FatherOrSpouseFirstName"].ToString();
                txtFatherMiddleName.Text = oDs.Tables[0].Rows[0]["FatherOrSpouseMiddleName"].ToString();
                txtFatherLastName.Text = oDs.Tables[0].Rows[0]["FatherOrSpouseLastName"].ToString();
                txtMotherNamePrefix.Text = oDs.Tables[0].Rows[0]["KYCMain_Applicant_Mother_Name_Prefix"].ToString();
                txtMotherFirstName.Text = oDs.Tables[0].Rows[0]["KYCMain_Applicant_Mothers_First_Name"].ToString();
                txtMotherMiddleName.Text = oDs.Tables[0].Rows[0]["KYCMain_Applicant_Mothers_Middle_Name"].ToString();
                txtMotherLastName.Text = oDs.Tables[0].Rows[0]["KYCMain_Applicant_Mothers_Last_Name"].ToString();
                txtMaidenNamePrefix.Text = Convert.ToString(oDs.Tables[0].Rows[0]["KYCMainApplicantMaidenNamePrefix"]);
                txtMaidenNameFirst.Text = Convert.ToString(oDs.Tables[0].Rows[0]["KYCMainApplicantMaidenFirstName"]);
                txtMaidenNameMiddle.Text = Convert.ToString(oDs.Tables[0].Rows[0]["KYCMainApplicantMaidenMiddleName"]);
                txtMaidenNameLast.Text = Convert.ToString(oDs.Tables[0].Rows[0]["KYCMainApplicantMaidenLastName"]);
            }
            // Convert.ToDateTime on a DBNull value gives DateTime.MinValue, while an empty or
            // unparseable string throws FormatException. DOB, DateOfInCorp and CommencemntDt all
            // go through this conversion.
            dobDt.Date = Convert.ToDateTime(oDs.Tables[0].Rows[0]["DOB"]);
            IncorpDt.Date = Convert.ToDateTime(oDs.Tables[0].Rows[0]["DateOfInCorp"]);
            // An empty place of incorporation falls back to "Kolkata", so the combo always shows a
            // value after binding.
            if (oDs.Tables[0].Rows[0]["PlaceOfInCorp"].ToString() != "")
            {
                ComboIncorpPlc.Text = oDs.Tables[0].Rows[0]["PlaceOfInCorp"].ToString();
            }
            else
            {
                ComboIncorpPlc.Text = "Kolkata";
            }
            // An empty Status shows the text "Select" instead of assigning a Value, which leaves
            // the combo without a chosen item.
            if (oDs.Tables[0].Rows[0]["Status"].ToString() != "")
            {
                ComboStatus.Value = oDs.Tables[0].Rows[0]["Status"].ToString();
            }
            else
            {
                ComboStatus.Text = "Select";
            }
            // IdentityStatus is copied from Status even when it is empty, so a later save sends an
            // empty status unless the browser supplies one.
            IdentityStatus = oDs.Tables[0].Rows[0]["Status"].ToString();
            
            if (oDs.Tables[0].Rows[0]["NRIStatusPrf"].ToString() != "")
            {
                ComboNRIStatusPrf.Value = oDs.Tables[0].Rows[0]["NRIStatusPrf"].ToString();
            }
            else
            {
                ComboNRIStatusPrf.Text = "Select";
            }
            // These KYCMain columns come with the identity save, and an empty string clears a
            // combo's value; a draft built from a database row has none of them.
            if (oDs.Tables[0].Columns.Contains("Master_KYCMain_AccountHolderType"))
            {
            cmbAccHolderType.Value = oDs.Tables[0].Rows[0]["Master_KYCMain_AccountHolderType"].ToString();
            cmbAccHolderTypeFlag.Value = oDs.Tables[0].Rows[0]["Master_KYCMain_AccountHolderTypeFlag"].ToString();
            AccType.Value = oDs.Tables[0].Rows[0]["KYCMain_AccountType"].ToString();
            cmbCountryOfIncorporation.Value = oDs.Tables[0].Rows[0]["KYCMain_CountryofIncorporation"].ToString();
            cmbCountryresidenceTaxLaws.Value = oDs.Tables[0].Rows[0]["KYCMain_CountryofresidenceasperTaxLaws"].ToString();
            cmdIdentificationType.Value = oDs.Tables[0].Rows[0]["KYCMain_IdentificationType"].ToString();
            txtTIN.Value = oDs.Tables[0].Rows[0]["KYCMain_Tax_Identification_Number"].ToString();
            cmbTINCountry.Value = oDs.Tables[0].Rows[0]["KYCMain_TIN_Issuing_Country"].ToString();
            cmbResidentialStatus.Value = oDs.Tables[0].Rows[0]["KYCMain_ResidentialStatus"].ToString();
            cmbJurisdictionofresidence.Value = oDs.Tables[0].Rows[0]["KYCMain_Tax_Jurisdictionofresidence"].ToString();
            txtResidentTIN.Value = oDs.Tables[0].Rows[0]["KYCMain_Resident_TaxIdentificationNumber"].ToString();
            txtPlaceogBirth.Value = oDs.Tables[0].Rows[0]["KYCMain_CityPlaceofBirth"].ToString();
            cmbCountryofBirth.Value = oDs.Tables[0].Rows[0]["KYCMain_CountryofBirth"].ToString();
            cmbAddressType.Value = oDs.Tables[0].Rows[0]["Master_KYCMain_Address_Type"].ToString();
            txtLocDist.Value = oDs.Tables[0].Rows[0]["KYCMain_CDisttrict"].ToString();
            txtPAdddist.Value = oDs.Tables[0].Rows[0]["KYCMain_PDisttrict"].ToString();
            cmbJDAddressType.Value = oDs.Tables[0].Rows[0]["KYCMain_JDAddressFlag"].ToString();
            cmbJDCrpndsAdrs.Value = oDs.Tables[0].Rows[0]["KYCMain_JDAddressProof"].ToString();
            cmbJDAddType.Value = oDs.Tables[0].Rows[0]["KYCMain_JDAddressType"].ToString();
            txtJDAddress1.Value = oDs.Tables[0].Rows[0]["KYCMain_JDAddress1"].ToString();
            txtJDAddress2.Value = oDs.Tables[0].Rows[0]["KYCMain_JDAddress2"].ToString();
            txtJDAddress3.Value = oDs.Tables[0].Rows[0]["KYCMain_JDAddress3"].ToString();
            cmbJDCity.Value = oDs.Tables[0].Rows[0]["KYCMain_JDCity"].ToString();
            cmbJDCountry.Value = oDs.Tables[0].Rows[0]["KYCMain_JDCountry"].ToString();
            txtJDDistrict.Value = oDs.Tables[0].Rows[0]["KYCMain_JDDistrict"].ToString();
            txtJDPin.Value = oDs.Tables[0].Rows[0]["KYCMain_JDZip"].ToString();
            cmbJDState.Value = oDs.Tables[0].Rows[0]["KYCMain_JDState"].ToString();
            dateJDValidDt.Value = Convert.ToString(oDs.Tables[0].Rows[0]["KYCMain_JDAddressProofValidDate"].ToString());
            }
            TxtOthrStatus.Text = oDs.Tables[0].Rows[0]["SatusOthr"].ToString();
            TxtPan.Text = oDs.Tables[0].Rows[0]["PanNo"].ToString();
            TxtUIN.Text = oDs.Tables[0].Rows[0]["UID"].ToString();
            TxtRegNo.Text = oDs.Tables[0].Rows[0]["CompnyRegNO"].ToString();
            ComncmntDt.Date = Convert.ToDateTime(oDs.Tables[0].Rows[0]["CommencemntDt"]);
            TxtOthrProof.Text = oDs.Tables[0].Rows[0]["IdPrfOthr"].ToString();
            // Same empty-to-"Select" fallback as Status, here for the identity proof combo.
            if (oDs.Tables[0].Rows[0]["IdPrf"].ToString() != "")
            {
                ComboIdentityProof.Value = oDs.Tables[0].Rows[0]["IdPrf"].ToString();
               
            }
            else
            {
                ComboIdentityProof.Text = "Select";
            }
            TxtClientID.Text = oDs.Tables[0].Rows[0]["ClntID"].ToString();
            // Only "M" or "F" picks a gender button; any other value, empty included, leaves both
            // buttons unchanged.
            if (oDs.Tables[0].Rows[0]["Gender"].ToString() == "M")
            {
                rdMale.Checked = true;
            }
            else if (oDs.Tables[0].Rows[0]["Gender"].ToString() == "F")
            {
                rdFemale.Checked = true;
            }
            // Marital status uses "S" and "M" here, which differs from the MrgStatusID "1" test in
            // the existing-client branch.
            if (oDs.Tables[0].Rows[0]["MrgStatus"].ToString() == "S")
            {
                rdSingl.Checked = true;
            }
            else if (oDs.Tables[0].Rows[0]["MrgStatus"].ToString() == "M")
            {
                rdMrd.Checked = true;
            }
            // "01" or an empty value checks the Indian option. Any other value checks the other
            // option and shows the raw stored value in TxtOthr.
            if (oDs.Tables[0].Rows[0]["Nationality"].ToString() == "01" || oDs.Tables[0].Rows[0]["Nationality"].ToString() == "")
            {
                rdIndian.Checked = true;
            }
            else
            {
                rdOthr.Checked = true;
                TxtOthr.Text = oDs.Tables[0].Rows[0]["Nationality"].ToString();
            }
            // The exemption proof combo is loaded only for "Y". "N" only checks the no button, and
            // any other value leaves both buttons and the combo as they were.
            if (oDs.Tables[0].Rows[0]["PanExmpt"].ToString() == "Y")
            {
                rdPanxmptY.Checked = true;
                ComboPanExempt.Value = oDs.Tables[0].Rows[0]["PanExmptPrf"].ToString();
                
            }
            else if (oDs.Tables[0].Rows[0]["PanExmpt"].ToString() == "N")
            {
                rdPanxmptN.Checked = true;
            }
            // This branch always reports "T" for cpSaveIdntty. cpIdnttySavedOrNot is set to "T"
            // only when the draft's Identitys is not "Y", which includes the empty value the
            // existing-client branch writes.
            CbpIdntty.JSProperties["cpSaveIdntty"] = "T";
            if (oDs.Tables[0].Rows[0]["Identitys"].ToString() != "Y")
            {
                CbpIdntty.JSProperties["cpIdnttySavedOrNot"] = "T";                
            }
            // The last control filled in this branch, when the draft has the column.
            if (oDs.Tables[0].Columns.Contains("kycmain_IdentityNumber")) { txtIdentityNo.Text = oDs.Tables[0].Rows[0]["kycmain_IdentityNumber"].ToString(); }
        }
    }

    /// <summary>
    /// Returns true only for a non-null string with none of the characters in
    /// Path.GetInvalidFileNameChars. Both '/' and '\' are in that set on Windows, so the selection
    /// ID is checked after its slashes are turned into '-'. An empty string passes.
    /// </summary>
    private static bool IsFileNamePart(string value)
    {
        return value != null && value.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
    }
}
