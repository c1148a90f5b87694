/*
 * Serves the address step of the registration page through one callback panel, where the first
 * '~'-separated segment of the callback parameter picks one of three actions. "SaveAdrs" sets
 * Addresses and KraXMLPath and then calls WriteIntoXML. "ExistingClientBindAdrs" fills the
 * corresponding and registered address fields and the contact fields from row ExistingClientRowID
 * of a per-client XML record. "BindForEditAdrs" fills the whole address form back from row 0 of
 * the application's "_Inserting" XML file. Results go back to client script as JSProperties flags,
 * which are reset at the start of every callback.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;

using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxCallbackPanel;
using DevExpress.Web.ASPxClasses;

public partial class KRA_Pages_RegistrationForm : System.Web.UI.Page, ICallbackEventHandler
{
    protected void rdMrd_ChkChange(object source, EventArgs e)
    {
    }
    protected void CbpAdrs_Callback(object source, CallbackEventArgsBase e)
    {
        // These flags are cleared first, so client script that reads them after this callback sees
        // only what this call set. If the flag matches no branch, all three stay null.
        CbpAdrs.JSProperties["cpSaveAdrs"] = null;
        CbpAdrs.JSProperties["cpFetchExistingAdrs"] = null;
        CbpAdrs.JSProperties["cpAdrsSavedOrNot"] = null;
  
        // Only the first segment is used, so "SaveAdrs~x" acts as "SaveAdrs". A parameter without
        // '~' splits to one element, and that element is the whole string.
        string[] param = e.Parameter.Split('~');
        string strFlag = param[0];

        if (strFlag == "SaveAdrs")
        {
            // This is set before WriteIntoXML runs. The edit branch below tests an "Addresses"
            // column against "Y".
            Addresses = "Y";

            KraXMLPath = "../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus;
            WriteIntoXML();
            CbpAdrs.JSProperties["cpSaveAdrs"] = "T";
        }
        if (strFlag == "ExistingClientBindAdrs")
        {
            // Slashes and backslashes in the selection ID become hyphens, so "AB/12" becomes file
            // suffix "AB-12". An ID with neither character is used unchanged.
            if(txtSelectionID_hidden.Text.ToString().Contains("/") || txtSelectionID_hidden.Text.ToString().Contains("\\"))
            {
                KraXMLPath = "../KRA/KRADoc/KRARecordExistingClient_" + PageNumber.ToString() + "_" + txtSelectionID_hidden.Text.ToString().Replace("/", "-").Replace("\\", "-");
            }
            else
            {
                KraXMLPath = "../KRA/KRADoc/KRARecordExistingClient_" + PageNumber.ToString() + "_" + txtSelectionID_hidden.Text.ToString();
            }
         
            DataSet oDataSet = new DataSet();
            // The read result replaces the empty DataSet. Table 0 must hold a row at
            // ExistingClientRowID, or the indexing below throws.
            oDataSet = oGenericXML.ReadXml(KraXMLPath);

            TxtAddress1.Text = oDataSet.Tables[0].Rows[ExistingClientRowID]["Address1"].ToString();
            TxtAddress2.Text = oDataSet.Tables[0].Rows[ExistingClientRowID]["Address2"].ToString();
            TxtAddress3.Text = oDataSet.Tables[0].Rows[ExistingClientRowID]["Address3"].ToString();


            // An empty city, state or country falls back to a fixed combo value instead of leaving
            // the combo unset. The registered-address combos below use the same fallbacks.
            if (oDataSet.Tables[0].Rows[ExistingClientRowID]["CrpdsCity"].ToString() != "")
            {
                ComboCity.Value = oDataSet.Tables[0].Rows[ExistingClientRowID]["CrpdsCity"].ToString();
            }
            else
            {
                ComboCity.Value = "1";
            }
            if (oDataSet.Tables[0].Rows[ExistingClientRowID]["CrpdsState"].ToString() != "")
            {
                ComboState.Value = oDataSet.Tables[0].Rows[ExistingClientRowID]["CrpdsState"].ToString();
            }
            else
            {
                ComboState.Value = "10";
            }
            if (oDataSet.Tables[0].Rows[ExistingClientRowID]["CrpdsCountry"].ToString() != "")
            {
                ComboCountry.Value = oDataSet.Tables[0].Rows[ExistingClientRowID]["CrpdsCountry"].ToString();
            }
            else
            {
                ComboCountry.Value = "1";
            }

            TxtPin.Value = oDataSet.Tables[0].Rows[ExistingClientRowID]["CrpdsPin"].ToString();


            TxtAddress1P.Text = oDataSet.Tables[0].Rows[ExistingClientRowID]["PAddress1"].ToString();
            TxtAddress2P.Text = oDataSet.Tables[0].Rows[ExistingClientRowID]["PAddress2"].ToString();
            TxtAddress3P.Text = oDataSet.Tables[0].Rows[ExistingClientRowID]["PAddress3"].ToString();


            if (oDataSet.Tables[0].Rows[ExistingClientRowID]["RegCity"].ToString() != "")
            {
                ComboCityP.Value = oDataSet.Tables[0].Rows[ExistingClientRowID]["RegCity"].ToString();
            }
            else
            {
                ComboCityP.Value = "1";
            }

            if (oDataSet.Tables[0].Rows[ExistingClientRowID]["RegState"].ToString() != "")
            {
                ComboStateP.Value = oDataSet.Tables[0].Rows[ExistingClientRowID]["RegState"].ToString();
            }
            else
            {
                ComboStateP.Value = "10";
            }
            if (oDataSet.Tables[0].Rows[ExistingClientRowID]["RegCountry"].ToString() != "")
            {
                ComboCountryP.Value = oDataSet.Tables[0].Rows[ExistingClientRowID]["RegCountry"].ToString();
            }
            else
            {
                ComboCountryP.Value = "1";
            }

            TxtPinP.Value = oDataSet.Tables[0].Rows[ExistingClientRowID]["RegPin"].ToString();

            TxtEmlID.Text = oDataSet.Tables[0].Rows[ExistingClientRowID]["Email_Ids"].ToString();

            // A value of exactly ten characters goes to the mobile box, and any other length,
            // including empty, goes to the residence phone box. For example, "9876543210" goes to
            // mobile and "033-1234567" (11 characters) goes to residence.
            if (oDataSet.Tables[0].Rows[ExistingClientRowID]["PhoneMobile_Numbers"].ToString().Length == 10)
            {
                TxtMobileNo.Text = oDataSet.Tables[0].Rows[ExistingClientRowID]["PhoneMobile_Numbers"].ToString();
            }
            else
            {
                TxtTelRes.Text = oDataSet.Tables[0].Rows[ExistingClientRowID]["PhoneMobile_Numbers"].ToString();
            }

            CbpAdrs.JSProperties["cpFetchExistingAdrs"] = "T";
        }
        if (strFlag == "BindForEditAdrs")
        {
            // This branch always reads the "_Inserting" file, whatever FormStatus holds, and uses
            // only its first row.
            KraXMLPath = "../KRA/KRADoc/KRA_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Inserting";
            DataSet ds = new DataSet();
            ds = oGenericXML.ReadXml(KraXMLPath);

            TxtAddress1.Text = ds.Tables[0].Rows[0]["Adrs1"].ToString();
            TxtAddress2.Text = ds.Tables[0].Rows[0]["Adrs2"].ToString();
            TxtAddress3.Text = ds.Tables[0].Rows[0]["Adrs3"].ToString();
            TxtPin.Text = ds.Tables[0].Rows[0]["Pin"].ToString();


            // An empty city, state or country here sets the combo's display Text to a name. The
            // existing-client branch instead sets a code Value.
            if (ds.Tables[0].Rows[0]["City"].ToString() != "")
            {
                ComboCity.Value = ds.Tables[0].Rows[0]["City"].ToString();
            }
            else
            {
                ComboCity.Text = "Kolkata";
            }
            if (ds.Tables[0].Rows[0]["State"].ToString() != "")
            {
                ComboState.Value = ds.Tables[0].Rows[0]["State"].ToString();
            }
            else
            {
                ComboState.Text = "West Bengal";
            }
            TxtStateOthr.Text = ds.Tables[0].Rows[0]["StateOther"].ToString();
            
            if (ds.Tables[0].Rows[0]["Country"].ToString() != "")
            {
                ComboCountry.Value = ds.Tables[0].Rows[0]["Country"].ToString();
            }
            else
            {
                ComboCountry.Text = "India";
            }

            // The registered lines set here are overwritten at the AdrsSame check below when that
            // column is "Y" or "N". For any other value they stay as set here.
            TxtAddress1P.Text = ds.Tables[0].Rows[0]["PAdrs1"].ToString();
            TxtAddress2P.Text = ds.Tables[0].Rows[0]["PAdrs2"].ToString();
            TxtAddress3P.Text = ds.Tables[0].Rows[0]["PAdrs3"].ToString();
            TxtPinP.Text = ds.Tables[0].Rows[0]["PPin"].ToString();

            if (ds.Tables[0].Rows[0]["PCity"].ToString() != "")
            {
                ComboCityP.Value = ds.Tables[0].Rows[0]["PCity"].ToString();
            }
            else
            {
                ComboCityP.Text = "Kolkata";
            }

            if (ds.Tables[0].Rows[0]["PState"].ToString() != "")
            {
                ComboStateP.Value = ds.Tables[0].Rows[0]["PState"].ToString();
            }
            else
            {
                ComboStateP.Text = "West Bengal";
            }
            TxtStateOthrP.Text = ds.Tables[0].Rows[0]["PStateOther"].ToString();

            if (ds.Tables[0].Rows[0]["PCountry"].ToString() != "")
            {
                ComboCountryP.Value = ds.Tables[0].Rows[0]["PCountry"].ToString();
            }
            else
            {
                ComboCountryP.Text = "India";
            }

            TxtTelOfc.Text = ds.Tables[0].Rows[0]["OfcPhn"].ToString();
            TxtTelRes.Text = ds.Tables[0].Rows[0]["ResPhn"].ToString();         
            TxtFaxNo.Text = ds.Tables[0].Rows[0]["Fax"].ToString();
            TxtMobileNo.Text = ds.Tables[0].Rows[0]["Mobile"].ToString();
            TxtEmlID.Text = ds.Tables[0].Rows[0]["EmailID"].ToString();

            // An empty string gives DateTime.MinValue. A non-empty value goes through
            // Convert.ToDateTime, which throws if the text is not a parsable date.
            if (ds.Tables[0].Rows[0]["AddressPrfValidDt"].ToString() != string.Empty)
            {
                ValidDt.Date = Convert.ToDateTime(ds.Tables[0].Rows[0]["AddressPrfValidDt"]);
            }
            else
            {
                ValidDt.Date = DateTime.MinValue;
            }
            if (ds.Tables[0].Rows[0]["PAddressPrfValidDt"].ToString() != string.Empty)
            {
                ValidDtP.Date = Convert.ToDateTime(ds.Tables[0].Rows[0]["PAddressPrfValidDt"]);
            }
            else
            {
                ValidDtP.Date = DateTime.MinValue;
            }
            TxtOthrAdrsPrf.Text = ds.Tables[0].Rows[0]["OthrAddressPrf"].ToString();
            TxtOthrAdrsPrfP.Text = ds.Tables[0].Rows[0]["POthrAddressPrf"].ToString();

            ComboCrpndsAdrs.Value = ds.Tables[0].Rows[0]["AddressPrf"].ToString();

            // "Y" ticks CbSame and copies the corresponding lines into the registered lines. "N"
            // unticks it and reapplies the PAdrs values. Any other value leaves the checkbox and
            // the lines as they were.
            if (ds.Tables[0].Rows[0]["AdrsSame"].ToString() == "Y")
            {               
                CbSame.Checked = true;      

                TxtAddress1P.Text = ds.Tables[0].Rows[0]["Adrs1"].ToString();
                TxtAddress2P.Text = ds.Tables[0].Rows[0]["Adrs2"].ToString();
                TxtAddress3P.Text = ds.Tables[0].Rows[0]["Adrs3"].ToString();
            }
            else if (ds.Tables[0].Rows[0]["AdrsSame"].ToString() == "N")
            {
                CbSame.Checked = false;

                TxtAddress1P.Text = ds.Tables[0].Rows[0]["PAdrs1"].ToString();
                TxtAddress2P.Text = ds.Tables[0].Rows[0]["PAdrs2"].ToString();
                TxtAddress3P.Text = ds.Tables[0].Rows[0]["PAdrs3"].ToString();
          }

            ComboRegAdrs.Value = ds.Tables[0].Rows[0]["PAddressPrf"].ToString();
            // The edit branch raises the same flag as the save branch, so client script handles
            // both with one check.
            CbpAdrs.JSProperties["cpSaveAdrs"] = "T";

            // Any value other than "Y", including an empty string, raises cpAdrsSavedOrNot.
            if (ds.Tables[0].Rows[0]["Addresses"].ToString() != "Y")
            {
                CbpAdrs.JSProperties["cpAdrsSavedOrNot"] = "T";
            }
        }
    }
}
