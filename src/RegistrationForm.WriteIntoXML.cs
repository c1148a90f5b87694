/*
 * Collects the onboarding form's controls into one flat draft record and writes it to the
 * registration XML file on save. WriteIntoXML reads the page's section flags (CmnUpdt, Identitys,
 * Addresses, OtherDetails) and EntryType to decide which sections to read from controls. Sections
 * that are not read keep empty strings or zero. The values are laid out in three parallel arrays
 * of field names, type markers and values, matched by position. oGenericXML then either updates
 * the existing record or creates the file. The flag adjustments for edit entries must run before
 * any section is read.
 */
using System;
using System.Data;
using DevExpress.Web.ASPxGridView;
using DevExpress.Data;
using System.IO;
using DevExpress.Web.ASPxEditors;
public partial class KRA_Pages_RegistrationForm : System.Web.UI.Page, System.Web.UI.ICallbackEventHandler
{
    #region Save Button Click
    /// <summary>
    /// Builds the record values from the form controls and saves them through oGenericXML. Derived
    /// date strings use MM-dd-yyyy, except DOB and the creation stamp, which use dd-MMM-yyyy.
    /// </summary>
    private void WriteIntoXML()
    {
        string ClientSource = "";
        string AppliNoVal = "";
        string PanExempt = "";
        string Gender = "";
        string Marital = "";
        string Nationality = "";
        int AccHolderTypeFlag = 0;
        int AccHolderType = 0;
        int AccountType = 0;
        string CountryofIncorporation = "";
        string CountryresidenceTaxLaws = "";
        string IdentificationType = "";
        string Idnty = "";
        string NRIVal = "";
        string HDistrict = "";
        string AddressTypeP = "";
        string Address1P = "";
        string Address2P = "";
        string Address3P = "";
        string PinP = "";
        string CountryP = "";
        string StateP = "";
        string PDistrict = "";
        string CityP = "";
        string JDAddressFlag = "";
        string JD_AddressType = "";
        string JD_Address1 = "";
        string JD_Address2 = "";
        string JD_Address3 = "";
        string JD_Pin = "";
        string JD_Country = "";
        string JD_State = "";
        string JD_District = "";
        string JD_City = "";
        string JD_AddressProof = "";
        string JD_AddressProofValidDate = "";
        string POthrAddressPrfText = "";
        // dtt and PAddressPrfValidDtText start from oDBEngine.GetDate. PAddressPrfValidDtText keeps
        // that value only when the Addresses section is not read, because the address branches
        // always overwrite it with a chosen date or an empty string.
        DateTime dtt = oDBEngine.GetDate(); 
        string PAddressPrfValidDtText = dtt.ToString("MM-dd-yyyy");

        string AdrsPrfVal = "", AdrsPrfVal2 = "", SamText = "", IPVConTypeVal = "";
        string CountryValue = "", StateValue = "", CityValue = "";
        string Incm = "", Occu = "", IPVDone = "", IPVDoneby = "";
        string PEP = "", AddressType = "";
        string tinCountryValue = "", existingClient = "";
        string TinValue = "", ResidentialStatus = "", TaxapplicantresidentFlag = "", Jurisdictionofresidence = "", ResidentTaxIdentificationNumber = "", PlaceofBirth = "", CountryofBirth = "";
        // PEP is read regardless of the section flags and stays empty when nothing is selected.
        if (rdPEP.Value != null)
        {
       PEP=rdPEP.Value.ToString();
        }
        

        // An EDIT entry reads every section, so all four flags are forced to "Y" before the
        // section blocks below test them.
        if (EntryType == "EDIT")
        {
            CmnUpdt = "Y";
            Identitys = "Y";
            Addresses = "Y";
            OtherDetails = "Y";
        }
        string entryTypeText = EntryType;
        // AddEdit is written to the record as ADD. Any section flag not already "Y" is copied from
        // the first row of the first table of the saved XML, so the file at KraXMLPath must
        // already exist with at least one row, or the indexer throws.
        if (EntryType == "AddEdit")
        {
            entryTypeText = "ADD";
            System.Data.DataSet DStoGetXML = new System.Data.DataSet();
            DStoGetXML = oGenericXML.ReadXml(KraXMLPath);
            CmnUpdt = "Y";
            if (Identitys != "Y")
            {
                Identitys = DStoGetXML.Tables[0].Rows[0]["Identitys"].ToString();
            }
            if (Addresses != "Y")
            {
                Addresses = DStoGetXML.Tables[0].Rows[0]["Addresses"].ToString();
            }
            if (OtherDetails != "Y")
            {
                OtherDetails = DStoGetXML.Tables[0].Rows[0]["OtherDetails"].ToString();
            }
        }
        // Client source codes: an existing client gives "2" and a new client gives "1". An import
        // gives 3, 4 or 5 by agency text, and an import from any other agency leaves ClientSource empty
        // while existingClient is still "N".
        if (rdExCl.Checked)
        {
            ClientSource = "2";
            existingClient = "Y";
        }
        else if (rdNwCl.Checked)
        {
            ClientSource = "1";
            existingClient = "N";
        }
        else if (rdImport.Checked)
        {
            if (ComboAgency.Text == "NDML")
            {
                ClientSource = "3";
            }
            else if (ComboAgency.Text == "CVL")
            {
                ClientSource = "4";
            }
            else if (ComboAgency.Text == "DotEx")
            {
                ClientSource = "5";
            }

            existingClient = "N";
        }

        // The application number wins when it is filled. Only an empty one falls back to the form
        // number, so TxtAppliNo "A12" with TxtFormNo "F9" gives "A12".
        if (TxtAppliNo.Text == "")
        {
            AppliNoVal = TxtFormNo.Text.Trim();
        }
        else
        {
            AppliNoVal = TxtAppliNo.Text.Trim();
        }
        
        // Identity locals are read only in this block. When Identitys is not "Y", Gender, Marital,
        // Nationality and the other identity strings stay empty and the integer codes stay 0.
        if (Identitys == "Y")
        {
            if (rdMale.Checked)
            {
                Gender = "M";
            }
            else if (rdFemale.Checked)
            {
                Gender = "F";
            }
            if (rdSingl.Checked)
            {
                Marital = "S";
            }
            else if (rdMrd.Checked)
            {
                Marital = "M";
            }
            // Nationality is "01" for Indian, otherwise the trimmed text typed into TxtOthr. With
            // neither button checked it stays empty.
            if (rdIndian.Checked)
            {
                Nationality = "01";
            }
            else if (rdOthr.Checked)
            {
                Nationality = TxtOthr.Text.Trim();
            }
            // Only positive codes are kept, so a zero or negative selection leaves the flag at 0.
            if(cmbAccHolderTypeFlag.Value!=null && Convert.ToInt32(cmbAccHolderTypeFlag.Value)>0)
            {
                AccHolderTypeFlag=Convert.ToInt32(cmbAccHolderTypeFlag.Value);
            }
          if (cmbAccHolderType.Value != null)
            {
              // The combo value may be a numeric id or a description. Convert.ToInt32 throws on
              // non-numeric text, and the catch then looks that text up in
              // Master_AccountHolderType, doubling single quotes before building the filter. No
              // matching row leaves AccHolderType at 0.
              try
              {
                    if (Convert.ToInt32(cmbAccHolderType.Value) > 0)
                    {
                        AccHolderType = Convert.ToInt32(cmbAccHolderType.Value);
                    }
              }
              catch
              {
                  string AccountHolderType = Convert.ToString(cmbAccHolderType.Value).Trim();
                  DataTable AccountTypeTable =oDBEngine.GetDataTable("Master_AccountHolderType","AccountTypeDescription,AccountTypeId","AccountTypeDescription='"+AccountHolderType.Replace("'", "''")+"'");
                  if(AccountTypeTable.Rows.Count>0)
                  {
                      AccHolderType = Convert.ToInt32(AccountTypeTable.Rows[0]["AccountTypeId"]);
                  }
              }
            }           
          if (AccType.Value != null)
            {
                if (Convert.ToInt32(AccType.Value) > 0)
                {
                    AccountType = Convert.ToInt32(AccType.Value);
                }
            }
            if (cmbCountryOfIncorporation.Value != null)
            {
                CountryofIncorporation = Convert.ToString(cmbCountryOfIncorporation.Value);
            }
            if (cmbCountryresidenceTaxLaws.Value != null)
            {
                CountryresidenceTaxLaws = Convert.ToString(cmbCountryresidenceTaxLaws.Value);
            }
            if (cmdIdentificationType.Value != null)
            {
                IdentificationType = Convert.ToString(cmdIdentificationType.Value);
            }
            if (cmbResidentialStatus.Value != null)
            {
                ResidentialStatus = Convert.ToString(cmbResidentialStatus.Value);
                // The tax residency flag inverts the status code: status "1" gives "2", and every
                // other status value gives "1". With no status selected, both stay empty.
                if (ResidentialStatus == "1")
                {
                    TaxapplicantresidentFlag = "2";
                }
                else
                {
                    TaxapplicantresidentFlag = "1";
                }
            }
            if (cmbJurisdictionofresidence.Value != null)
            {
                Jurisdictionofresidence = cmbJurisdictionofresidence.Value.ToString();
            }
            ResidentTaxIdentificationNumber = Convert.ToString(txtResidentTIN.Value);
           PlaceofBirth=Convert.ToString(txtPlaceogBirth.Value);
            if (cmbCountryofBirth.Value != null)
            {
                CountryofBirth = cmbCountryofBirth.Value.ToString();
            }
            if (rdPanxmptY.Checked)
            {
                PanExempt = "Y";
            }
            else if (rdPanxmptN.Checked)
            {
                PanExempt = "N";
            }
            if (ComboIdentityProof.Value != null)
            {
                Idnty = ComboIdentityProof.Value.ToString();
            }
        }
        // Address type is read outside the Addresses block, so it is written even when the address
        // section is skipped.
        if (cmbAddressType.Value != null)
        {
            AddressType=Convert.ToString(cmbAddressType.Value);
        }
        // The address block fills the correspondence proof, then the permanent address, then the
        // JD address selected by cmbJDAddressType.
        if (Addresses == "Y")
        {
            if (ComboCrpndsAdrs.Value != null)
            {
                AdrsPrfVal = ComboCrpndsAdrs.Value.ToString();
            }

            // HDistrict tests Text but stores Value, and it stays empty when the district box has
            // no text.
            if (!String.IsNullOrEmpty(txtLocDist.Text))
            {
                HDistrict = txtLocDist.Value.ToString();
            }
            // With CbSame ticked, the permanent address is a copy of the correspondence controls,
            // including its proof code and date, and SamText "Y" records that choice.
            // ComboCountry, ComboState and ComboCity must all hold a value here.
            if (CbSame.Checked)
            {
                AddressTypeP = Convert.ToString(cmbAddressType.Value);
                Address1P = TxtAddress1.Text.Trim();
                Address2P = TxtAddress2.Text.Trim();
                Address3P = TxtAddress3.Text.Trim();
                PinP = TxtPin.Text.Trim();
                CountryP = ComboCountry.Value.ToString();
                StateP = ComboState.Value.ToString();
                CityP = ComboCity.Value.ToString();
                AdrsPrfVal2 = AdrsPrfVal;
                POthrAddressPrfText = TxtOthrAdrsPrf.Text.Trim();
                dtt = ValidDt.Date;
                // A Date equal to DateTime.MinValue is treated as no date chosen and yields an
                // empty PAddressPrfValidDtText. Otherwise the date is written as two-digit month, two-digit day and
                // four-digit year joined by hyphens.
                if (Convert.ToDateTime(dtt.ToString()) == DateTime.MinValue)
                {
                    PAddressPrfValidDtText = String.Empty;
                }
                else
                {
                    dtt = ValidDt.Date;
                    dtt = Convert.ToDateTime(dtt.ToString());
                    PAddressPrfValidDtText = dtt.ToString("MM-dd-yyyy");
                }
                PDistrict = System.Convert.ToString(txtLocDist.Value);
                SamText = "Y";
            }
            else
            {
                SamText = "N";
                // Without CbSame, the permanent-address type, country, state and city combos are
                // dereferenced directly, so each must hold a selection. District and proof are
                // optional.
                AddressTypeP = cmbPaddressType.Value.ToString();
                Address1P = TxtAddress1P.Text.Trim();
                Address2P = TxtAddress2P.Text.Trim();
                Address3P = TxtAddress3P.Text.Trim();
                PinP = TxtPinP.Text.Trim();
                CountryP = ComboCountryP.Value.ToString();
                StateP = ComboStateP.Value.ToString();
                if (txtPAdddist.Value != null)
                {
                    PDistrict = txtPAdddist.Value.ToString();
                }
                CityP = ComboCityP.Value.ToString();
                if (ComboRegAdrs.Value != null)
                {
                    AdrsPrfVal2 = ComboRegAdrs.Value.ToString();
                }
                POthrAddressPrfText = TxtOthrAdrsPrfP.Text.Trim();
                dtt = ValidDtP.Date;
                // The permanent branch applies the same empty-date rule to ValidDtP.
                if (Convert.ToDateTime(dtt.ToString()) == DateTime.MinValue)
                {
                    PAddressPrfValidDtText = String.Empty;

                }
                else
                {
                    dtt = ValidDtP.Date;
                    dtt = Convert.ToDateTime(dtt.ToString());
                    PAddressPrfValidDtText = dtt.ToString("MM-dd-yyyy");
                }
            }
            // JDAddressFlag chooses the source of the JD address: "1" copies the correspondence
            // address, "2" the permanent-address controls and "3" the separate JD controls. Any
            // other value, none included, leaves all JD fields empty.
            JDAddressFlag = Convert.ToString(cmbJDAddressType.Value);
            if (JDAddressFlag == "3")
            {
                JD_AddressProof = cmbJDCrpndsAdrs.Value.ToString();
                JD_AddressType = cmbJDAddType.Value.ToString();
                JD_Address1 = txtJDAddress1.Value.ToString();
                JD_Address2 = txtJDAddress2.Value.ToString();
                JD_Address3 = txtJDAddress3.Value.ToString();
                JD_City = cmbJDCity.Value.ToString();
                JD_Country = cmbJDCountry.Value.ToString();
                JD_District = txtJDDistrict.Value.ToString();
                JD_Pin = txtJDPin.Value.ToString();
                JD_State = cmbJDState.Value.ToString();
                // The JD proof date follows the same rule: MinValue gives an empty
                // JD_AddressProofValidDate.
                dtt = dateJDValidDt.Date;
                if (Convert.ToDateTime(dtt.ToString()) == DateTime.MinValue)
                {
                    JD_AddressProofValidDate = String.Empty;

                }
                else
                {
                    dtt = dateJDValidDt.Date;
                    dtt = Convert.ToDateTime(dtt.ToString());
                    JD_AddressProofValidDate = dtt.ToString("MM-dd-yyyy");
                }
            }
            // Flag "2" reads the permanent-address controls directly rather than the Address*P
            // locals. It therefore takes the typed permanent address even when CbSame is ticked;
            // the proof and the district may be empty, as in the permanent branch above.
            if (JDAddressFlag == "2")
            {
                JD_AddressProof = Convert.ToString(ComboRegAdrs.Value);
                JD_AddressType = cmbPaddressType.Value.ToString();
                JD_Address1 = TxtAddress1P.Text.Trim();
                JD_Address2 = TxtAddress2P.Text.Trim();
                JD_Address3 = TxtAddress3P.Text.Trim();
                JD_City = ComboCityP.Value.ToString();
                JD_Country = ComboCountryP.Value.ToString();
                JD_District = Convert.ToString(txtPAdddist.Value);
                JD_Pin = TxtPinP.Text.Trim();
                JD_State = ComboStateP.Value.ToString();
                dtt = ValidDtP.Date;
                if (Convert.ToDateTime(dtt.ToString()) == DateTime.MinValue)
                {
                    JD_AddressProofValidDate = String.Empty;

                }
                else
                {
                    dtt = ValidDtP.Date;
                    dtt = Convert.ToDateTime(dtt.ToString());
                    JD_AddressProofValidDate = dtt.ToString("MM-dd-yyyy");
                }
            }
            // Flag "1" reuses AdrsPrfVal, so it relies on ComboCrpndsAdrs having been read at the
            // top of this block.
            if (JDAddressFlag == "1")
            {
                JD_AddressProof = AdrsPrfVal;
                JD_AddressType = Convert.ToString(cmbAddressType.Value);
                JD_Address1 = TxtAddress1.Text.Trim();
                JD_Address2 = TxtAddress2.Text.Trim();
                JD_Address3 = TxtAddress3.Text.Trim();
                JD_City = ComboCity.Value.ToString();
                JD_Country = ComboCountry.Value.ToString();
                JD_District = System.Convert.ToString(txtLocDist.Value);
                JD_Pin = TxtPin.Value.ToString();
                JD_State = ComboState.Value.ToString();
                dtt = ValidDt.Date;
                if (Convert.ToDateTime(dtt.ToString()) == DateTime.MinValue)
                {
                    JD_AddressProofValidDate = String.Empty;

                }
                else
                {
                    dtt = ValidDt.Date;
                    dtt = Convert.ToDateTime(dtt.ToString());
                    JD_AddressProofValidDate = dtt.ToString("MM-dd-yyyy");
                }
            }
        }
      
        // IPV done becomes "Y" whenever the IPV-by text box has any non-blank text.
        if (OtherDetails == "Y")
        {
            if (TxtIPVby.Text.Trim() == "")
            {
                IPVDone = "N";
            }
            else
            {
                IPVDone = "Y";
            }
            try
            {
                // The hidden field holds '~'-separated parts, and the third part is kept. Fewer
                // than three parts, or a null value, falls to the catch and gives "0": "a~b" gives
                // "0" and "a~b~42" gives "42".
                IPVDoneby = TxtIPVby_hidden.Value.Split('~')[2];
            }
            catch
            {
                IPVDoneby = "0";
            }
        }

        // These lookups run outside the section blocks, so they are written on every save. A
        // control with no selection leaves its value empty.
        if (ComboNRIStatusPrf.Value != null)
        {
           NRIVal = ComboNRIStatusPrf.Value.ToString();
        }
        if (ComboOccupation.Value != null)
        {
            Occu = ComboOccupation.Value.ToString();
        }
        if (ComboAnnualIncm.Value != null)
        {
            Incm = ComboAnnualIncm.Value.ToString();
        }
        if (ComboIPVConType.Value != null)
        {
            IPVConTypeVal = ComboIPVConType.Value.ToString();
        }
        if (ComboCountry.Value != null)
        {
            CountryValue = ComboCountry.Value.ToString();
        }
        if (ComboState.Value != null)
        {
            StateValue = ComboState.Value.ToString();
        }
        if (ComboCity.Value != null)
        {
            CityValue = ComboCity.Value.ToString();
        }
        TinValue = Convert.ToString(txtTIN.Value);
        // The TIN issuing country is stored only when a TIN was entered. An empty TIN leaves the
        // country empty even if one is selected.
        if (!String.IsNullOrEmpty(TinValue) && cmbTINCountry.Value != null)
        {
            tinCountryValue = Convert.ToString(cmbTINCountry.Value);
        }
        string ClntUccValue = "";
        string VerifyUser = "";
        string AddressPrfValidDtText = "";

        // AddressPrfValidDtText holds the correspondence proof date from ValidDt and fills the
        // AddressPrfValidDt field. The creation stamp itself comes from oDBEngine.GetDate in the
        // values array.
        if (ValidDt.Date != DateTime.MinValue)
        {
            dtt = ValidDt.Date;
            AddressPrfValidDtText = dtt.ToString("MM-dd-yyyy");
        }

// The three arrays hold 141 entries each and are matched purely by position. A field added or
// moved here must be added or moved at the same index in strFieldTypes and strNewValues.
String[] strFields = new String[]
{"ClientSource"
,"ClientType"
,"CompanyID"
,"FormNo"
,"ClntID"
,"ApplicatnNo"
,"ApplicatnDt"
,"ClntUCC"
,"Identitys"
,"FName"
,"MName"
,"LName"
,"FatherName"
,"Gender"
,"MrgStatus"
,"DOB"
,"DateOfInCorp"
,"PlaceOfInCorp"
,"Nationality"
,"Status"
,"NRIStatusPrf"
,"SatusOthr"
,"PanExmpt"
,"PanNo"
,"UID"
,"CompnyRegNO"
,"CommencemntDt"
,"PanExmptPrf"
,"IdPrf"
,"IdPrfOthr"
,"Addresses"
,"Adrs1"
,"Adrs2"
,"Adrs3"
,"Pin"
,"Country"
,"State"
,"City"
,"OfcPhn"
,"ResPhn"
,"Mobile"
,"Fax"
,"EmailID"
,"AddressPrf"
,"OthrAddressPrf"
,"AddressPrfValidDt"
,"AdrsSame"
,"PAdrs1"
,"PAdrs2"
,"PAdrs3"
,"PPin"
,"PCountry"
,"PState"
,"PCity"
,"PAddressPrf"
,"POthrAddressPrf"
,"PAddressPrfValidDt"
,"OtherDetails"
,"GrsAnlIncm"
,"NetWrth"
,"NetWrthDt"
,"Occupation"
,"OccupationOthr"
,"OccupationDetails"
,"PEP"
,"OtherInfo"
,"ForexServces"
,"Gaming"
,"MoneyLending"
,"IPVDone"
,"IPVDoneby"
,"IPVDt"
,"RelatnWthBrokr"
,"ExistingClient"
,"EntryProfileStatus"
,"EntryType"
,"IsDocVerified"
,"IsDocVerifiedContactPerson"
,"CreatedBy"
,"CreateDateTime"
 ,"VerifyUser"
 ,"StateOther"
 ,"PStateOther"
,"IPVContactType"
,"BranchName"
,"BranchID"
,"ApplicantPrefix"
        ,"FlagFatherOrSpouse"
,"FatherOrSpousePrefix"
,"FatherOrSpouseFirstName"
,"FatherOrSpouseMiddleName"
,"FatherOrSpouseLastName"
,"KYCMainApplicantMaidenNamePrefix"
,"KYCMainApplicantMaidenFirstName"
,"KYCMainApplicantMaidenMiddleName"
,"KYCMainApplicantMaidenLastName"
,"KYCMain_Applicant_Mother_Name_Prefix"
,"KYCMain_Applicant_Mothers_First_Name"
,"KYCMain_Applicant_Mothers_Middle_Name"
,"KYCMain_Applicant_Mothers_Last_Name"
,"Applicant_Name_Update_Flag"
,"Personal_Entity_Details_Update_Flag"
,"Address_Details_Update_Flag"
,"Contact_Details_Update_Flag"
,"Remarks_Update_Flag"
,"KYC_Verification_Update_Flag"
,"Identity_Details_Update_Flag"
,"Related_Person_Details_Flag"
,"Controlling_Person_Details_Flag"
,"Image_Details_Update_Flag"
,"Master_KYCMain_AccountHolderTypeFlag"
,"Master_KYCMain_AccountHolderType"
,"KYCMain_AccountType"
,"KYCMain_CountryofIncorporation"
,"KYCMain_CountryofresidenceasperTaxLaws"
,"KYCMain_IdentificationType"
,"KYCMain_Tax_Identification_Number"
,"KYCMain_TIN_Issuing_Country"
,"KYCMain_ResidentialStatus"
,"KYCMain_Tax_applicantresidentFlag"
,"KYCMain_Tax_Jurisdictionofresidence"
,"KYCMain_Resident_TaxIdentificationNumber"
,"KYCMain_CountryofBirth"
,"KYCMain_CityPlaceofBirth"
,"kycmain_IdentityNumber"
,"Master_KYCMain_Address_Type"
,"KYCMain_CDisttrict"
,"KYCMain_PDisttrict"
,"KYCMain_PAddressType"
,"KYCMain_JDAddressFlag"
,"KYCMain_JDAddressType"
,"KYCMain_JDAddress1"
,"KYCMain_JDAddress2"
,"KYCMain_JDAddress3"
,"KYCMain_JDCity"
,"KYCMain_JDState"
,"KYCMain_JDCountry"
,"KYCMain_JDDistrict"
,"KYCMain_JDZip"
,"KYCMain_JDAddressProof"
,"KYCMain_JDAddressProofValidDate"
}

;
        // One "S" per field (fourteen rows of ten plus one), which keeps this array the same
        // length as strFields.
        String[] strFieldTypes ={
"S","S","S","S","S","S","S","S","S","S"
,"S","S","S","S","S","S","S","S","S","S"
,"S","S","S","S","S","S","S","S","S","S"
,"S","S","S","S","S","S","S","S","S","S"
,"S","S","S","S","S","S","S","S","S","S"
,"S","S","S","S","S","S","S","S","S","S"
,"S","S","S","S","S","S","S","S","S","S"
,"S","S","S","S","S","S","S","S","S","S"
,"S","S","S","S","S","S","S","S","S","S"
,"S","S","S","S","S","S","S","S","S","S"
,"S","S","S","S","S","S","S","S","S","S"
,"S","S","S","S","S","S","S","S","S","S"
,"S","S","S","S","S","S","S","S","S","S"
,"S","S","S","S","S","S","S","S","S","S"
,"S"
      };
       // Values fill fields by position. ClntUccValue and VerifyUser are always empty, and _UserID
       // fills CreatedBy. ComboClType, ComboCompany, ComboPanExempt and ComboCountry are
       // dereferenced whatever the flags, so they must hold a value.
       String[] strNewValues ={
 ClientSource
 ,ComboClType.Value.ToString()
 ,ComboCompany.Value.ToString()
 ,TxtFormNo.Text.Trim()
 ,TxtClientID.Text
 ,AppliNoVal
 ,AppliDt.Date.ToString("MM-dd-yyyy")
 ,ClntUccValue
 ,Identitys
 ,TxtApplicntName.Text.Trim()
 ,TxtApplicntMidlName.Text.Trim()
 ,TxtApplicntLstName.Text.Trim()
 ,TxtFthrName.Text.Trim()
 ,Gender
 ,Marital
 ,dobDt.Date.ToString("dd-MMM-yyyy")
 ,IncorpDt.Date.ToString("MM-dd-yyyy")
 ,ComboIncorpPlc.Text
 ,Nationality
 ,IdentityStatus
 ,NRIVal
 ,TxtOthrStatus.Text.Trim()
 ,PanExempt
 ,TxtPan.Text.Trim()
 ,TxtUIN.Text.Trim()
 ,TxtRegNo.Text.Trim()
 ,ComncmntDt.Date.ToString("MM-dd-yyyy")
 ,ComboPanExempt.Value.ToString()
 , Idnty
 ,TxtOthrProof.Text.Trim()
 ,Addresses
 ,TxtAddress1.Text.Trim()
 ,TxtAddress2.Text.Trim()
 ,TxtAddress3.Text.Trim()
 ,TxtPin.Text.Trim()
 ,ComboCountry.Value.ToString()
 , ComboState.Value.ToString()
 , ComboCity.Value.ToString()
 ,TxtTelOfc.Text.Trim()
 ,TxtTelRes.Text.Trim()
 , TxtMobileNo.Text.Trim()
 , TxtFaxNo.Text.Trim()
 , TxtEmlID.Text.Trim()
 , AdrsPrfVal
 ,TxtOthrAdrsPrf.Text.Trim()
 , AddressPrfValidDtText
 ,SamText
 , Address1P
 ,Address2P
 ,Address3P
 ,PinP
 ,CountryP
 , StateP
 ,CityP
 ,AdrsPrfVal2
 , POthrAddressPrfText
 ,PAddressPrfValidDtText
 ,OtherDetails
 , Incm
 , TxtAmnt.Text.Trim()
 ,IncmDt.Date.ToString("MM-dd-yyyy")
 ,Occu
 ,TxtothrOccu.Text.Trim()
 ,MemoOccu.Text.Trim()
 ,PEP
 ,MemoOthrInfo.Text.Trim()
 ,rdForexY.Checked.ToString()
 ,rdGamingY.Checked.ToString()
 ,rdMoneyLendingY.Checked.ToString()
 ,IPVDone
 ,IPVDoneby
 ,IpvDt.Date.ToString("MM-dd-yyyy")
 ,TxtRelBrokr.Text.Trim()
 ,existingClient
 , _EntryProfileType
 , entryTypeText
 ,"-1"
 ,"-1"
 , _UserID
 ,oDBEngine.GetDate().ToString("dd-MMM-yyyy")
 ,VerifyUser
 ,TxtStateOthr.Text.Trim()
 ,TxtStateOthrP.Text.Trim()
 ,IPVConTypeVal
 ,TxtBranch.Text.Trim()
 ,TxtBranch_hidden.Value
 ,txtApplicantPrefix.Text.Trim(),btnFather.Checked ? "01" : "02",txtFatherPrefix.Text,txtFatherFirstName.Text,txtFatherMiddleName.Text,txtFatherLastName.Text,
 txtMaidenNamePrefix.Text,txtMaidenNameFirst.Text,txtMaidenNameMiddle.Text,txtMaidenNameLast.Text,txtMotherNamePrefix.Text,txtMotherFirstName.Text,txtMotherMiddleName.Text,txtMotherLastName.Text
, hdnApplicantNameUpdateFlag.Value
, hdnPersonalEntityDetailsUpdateFlag.Value
, hdnAddressDetailsUpdateFlag.Value
, hdnContactDetailsUpdateFlag.Value
, hdnRemarksUpdateFlag.Value
, hdnKYCVerificationUpdateFlag.Value
, hdnIdentityDetailsUpdateFlag.Value
, hdnRelatedPersonDetailsFlag.Value
, hdnControllingPersonDetailsFlag.Value
, hdnImageDetailsUpdateFlag.Value,AccHolderTypeFlag.ToString(),AccHolderType.ToString(),AccountType.ToString(),CountryofIncorporation,CountryresidenceTaxLaws,IdentificationType,TinValue,tinCountryValue
,ResidentialStatus,TaxapplicantresidentFlag,Jurisdictionofresidence,ResidentTaxIdentificationNumber,CountryofBirth,PlaceofBirth,txtIdentityNo.Text,AddressType,HDistrict,PDistrict,AddressTypeP,JDAddressFlag
                  ,JD_AddressType
                  ,JD_Address1
                  ,JD_Address2
                  ,JD_Address3
                  ,JD_City
                  ,JD_State
                  ,JD_Country
                  ,JD_District
                  ,JD_Pin
                  ,JD_AddressProof
                  ,JD_AddressProofValidDate
};
        // CmnUpdt is always "Y" for EDIT and AddEdit. In that case the record is updated when the
        // file exists and created otherwise. Server.MapPath serves only the existence check, while
        // oGenericXML receives KraXMLPath unchanged.
        if (CmnUpdt == "Y")
        {
            if (System.IO.File.Exists(Server.MapPath(KraXMLPath)))
            {
                oGenericXML.Update_XML(KraXMLPath, strFields, strFieldTypes, strNewValues, "KRA", "", "1");
            }
            else
            {
                oGenericXML.Add_XML(KraXMLPath, strFields, strFieldTypes, strNewValues, "KRA");
            }
        }
        else if (Identitys == "Y" || Addresses == "Y" || OtherDetails == "Y")
        {
            // When CmnUpdt is not "Y" but some section is flagged, the record is updated without
            // checking that the file exists.
            oGenericXML.Update_XML(KraXMLPath, strFields, strFieldTypes, strNewValues, "KRA", "", "1");
        }
        else
        {
            // With no flag set, the same update-or-create choice as the first branch applies.
            if (System.IO.File.Exists(Server.MapPath(KraXMLPath)))
            {
                oGenericXML.Update_XML(KraXMLPath, strFields, strFieldTypes, strNewValues, "KRA", "", "1");
            }
            else
            {
                oGenericXML.Add_XML(KraXMLPath, strFields, strFieldTypes, strNewValues, "KRA");
            }
        }
    }
    #endregion
}
