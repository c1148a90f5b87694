/*
 * Fills the registration page's drop-downs and radio lists and wires two type-ahead text boxes.
 * Most lists come from master tables read with oDBEngine.GetDataTable; the rest come from small
 * in-memory Id/Name tables built row by row. Either kind goes to oAspxHelper.Bind_Combo or
 * Bind_RadioButtonList, and one table is often bound to several controls so parallel address and
 * holder sections offer the same choices. The type-ahead methods build a '$'-separated query
 * description and attach it to a text box's onkeyup call to the client CallAjax function.
 * ForKRADocId runs the Update_KRADocID stored procedure and returns its DataSet.
 */
#region using...
using System;
using System.Web;
using System.Web.UI;
using DevExpress.Web.ASPxEditors;
using System.Data;
#endregion

public partial class KRA_Pages_RegistrationForm : System.Web.UI.Page, System.Web.UI.ICallbackEventHandler
{
    #region Bind Methods...
    private void BindState()
    {
        // Elsewhere in this file the third GetDataTable argument carries a filter condition; here
        // it is null, and the single table is shared by the four state combos below.
        DataTable dt = oDBEngine.GetDataTable("tbl_master_state", "state,id", null);
        // The last Bind_Combo argument here is the text "West Bengal", where every other call in
        // this file passes 0.
        oAspxHelper.Bind_Combo(ComboState, dt, "state", "id", "West Bengal");
        oAspxHelper.Bind_Combo(ComboStateP, dt, "state", "id", "West Bengal");
        oAspxHelper.Bind_Combo(ComboCHState, dt, "state", "id", "West Bengal");
        oAspxHelper.Bind_Combo(cmbJDState, dt, "state", "id", "West Bengal");
        // The "Others" item with value "99" is appended after binding, so it comes after the
        // database states. It is added to three of the four state combos; cmbJDState does not get
        // it.
        ComboState.Items.Add(new DevExpress.Web.ASPxEditors.ListEditItem("Others", "99"));
        ComboStateP.Items.Add(new DevExpress.Web.ASPxEditors.ListEditItem("Others", "99"));
        ComboCHState.Items.Add(new DevExpress.Web.ASPxEditors.ListEditItem("Others", "99"));
    }

    private void BindCountry()
    {
        DataTable dt = oDBEngine.GetDataTable("tbl_master_country", "cou_country,cou_id", null);
        // The permanent, second-holder and jurisdiction country combos reuse the same table, so
        // they show identical country lists and values.
        oAspxHelper.Bind_Combo(ComboCountry, dt, "cou_country", "cou_id", 0);
        oAspxHelper.Bind_Combo(ComboCountryP, dt, "cou_country", "cou_id", 0);
        oAspxHelper.Bind_Combo(ComboCHCountry, dt, "cou_country", "cou_id", 0);
        oAspxHelper.Bind_Combo(cmbJDCountry, dt, "cou_country", "cou_id", 0);
    }

    private void BindAccountTypeHolderFlag()
    {
        DataTable dt = new DataTable();
        dt.Clear();
        // Columns added without a type default to string, so every Id below is stored and bound as
        // text such as "0" or "1".
        dt.Columns.Add("Id");
        dt.Columns.Add("Name");
        DataRow _drwSegment;
        _drwSegment = dt.NewRow();
        _drwSegment["Id"] = "0";
        _drwSegment["Name"] = "Not Applicable";
        dt.Rows.Add(_drwSegment);
        _drwSegment = dt.NewRow();
        _drwSegment["Id"] = "1";
        _drwSegment["Name"] = "US Reportable";
        dt.Rows.Add(_drwSegment);
        _drwSegment = dt.NewRow();
        _drwSegment["Id"] = "2";
        _drwSegment["Name"] = "Other Reportable";
        dt.Rows.Add(_drwSegment);
        // Name is the displayed text and Id is the submitted value, so choosing "US Reportable"
        // yields the value "1".
        oAspxHelper.Bind_Combo(cmbAccHolderTypeFlag, dt, "Name", "Id", 0);
    }

    private void BindAccountHolderType()
    {
        // The AccountTypeTypeOfRecord=0 condition limits the combo to rows of that record type.
        DataTable dt = oDBEngine.GetDataTable("Master_AccountHolderType", "AccountTypeDescription,AccountTypeId", "AccountTypeTypeOfRecord=0");
        oAspxHelper.Bind_Combo(cmbAccHolderType, dt, "AccountTypeDescription", "AccountTypeId", 0);
    }

    private void BindAccountType()
    {
        DataTable dt = new DataTable();
        dt.Clear();
        dt.Columns.Add("Id");
        dt.Columns.Add("Name");
        DataRow _drwSegment;
        _drwSegment = dt.NewRow();
        _drwSegment["Id"] = "0";
        // The "Select" row with Id "0" stands at the top of this list, ahead of the real account
        // types "1" to "3".
        _drwSegment["Name"] = "Select";
        dt.Rows.Add(_drwSegment);
        _drwSegment = dt.NewRow();
        _drwSegment["Id"] = "1";
        _drwSegment["Name"] = "Normal";
        dt.Rows.Add(_drwSegment);
        _drwSegment = dt.NewRow();
        _drwSegment["Id"] = "2";
        _drwSegment["Name"] = "Small";
        dt.Rows.Add(_drwSegment);
        _drwSegment = dt.NewRow();
        _drwSegment["Id"] = "3";
        _drwSegment["Name"] = "Simplified";
        dt.Rows.Add(_drwSegment);
        oAspxHelper.Bind_Combo(AccType, dt, "Name", "Id", 0);
    }

    private void BindCountryOfIncorporation()
    {
        DataTable dt = oDBEngine.GetDataTable("tbl_master_country", "cou_country,cou_id", null);
        oAspxHelper.Bind_Combo(cmbCountryOfIncorporation, dt, "cou_country", "cou_id", 0);
    }

    private void BindCountryOfIncorporationAsPerTaxLaw()
    {
        DataTable dt = oDBEngine.GetDataTable("tbl_master_country", "cou_country,cou_id", null);
        oAspxHelper.Bind_Combo(cmbCountryresidenceTaxLaws, dt, "cou_country", "cou_id", 0);
    }

    private void BindIdentificationType()
    {
        DataTable dt = oDBEngine.GetDataTable("Master_KRAIdentification", "IdentificationCategory,IdentificationCode", null);
        oAspxHelper.Bind_Combo(cmdIdentificationType, dt, "IdentificationCategory", "IdentificationCode", 0);
    }

    private void BindTINCountryBind()
    {
        DataTable dt = oDBEngine.GetDataTable("tbl_master_country", "cou_country,cou_id", null);
        oAspxHelper.Bind_Combo(cmbTINCountry, dt, "cou_country", "cou_id", 0);
    }

    private void BindJurisdictionResident()
    {
        DataTable dt = oDBEngine.GetDataTable("tbl_master_country", "cou_country,cou_id", null);
        oAspxHelper.Bind_Combo(cmbJurisdictionofresidence, dt, "cou_country", "cou_id", 0);
    }

    private void BindCountryOfBirth()
    {
        DataTable dt = oDBEngine.GetDataTable("tbl_master_country", "cou_country,cou_id", null);
        oAspxHelper.Bind_Combo(cmbCountryofBirth, dt, "cou_country", "cou_id", 0);
    }

    private void BindResidentStatus()
    {
        DataTable dt = new DataTable();
        dt.Clear();
        dt.Columns.Add("Id");
        dt.Columns.Add("Name");
        DataRow _drwSegment;

        _drwSegment = dt.NewRow();
        _drwSegment["Id"] = "1";
        _drwSegment["Name"] = "Resident Individual";
        dt.Rows.Add(_drwSegment);
        _drwSegment = dt.NewRow();
        _drwSegment["Id"] = "2";
        _drwSegment["Name"] = "Non Resident Indian";
        dt.Rows.Add(_drwSegment);
        _drwSegment = dt.NewRow();
        _drwSegment["Id"] = "3";
        _drwSegment["Name"] = "Foreign National";
        dt.Rows.Add(_drwSegment);
        _drwSegment = dt.NewRow();
        _drwSegment["Id"] = "4";
        _drwSegment["Name"] = "Person of Indian Origin";
        dt.Rows.Add(_drwSegment);
        // Resident status values start at "1"; this list has no "0" row.
        oAspxHelper.Bind_Combo(cmbResidentialStatus, dt, "Name", "Id", 0);
    }

    private void BindAddressType()
    {
        DataTable dt = new DataTable();
        dt.Clear();
        dt.Columns.Add("Id");
        dt.Columns.Add("Name");
        DataRow _drwSegment;

        _drwSegment = dt.NewRow();
        _drwSegment["Id"] = "1";
        _drwSegment["Name"] = " Resident/Business";
        dt.Rows.Add(_drwSegment);
        _drwSegment = dt.NewRow();
        _drwSegment["Id"] = "2";
        _drwSegment["Name"] = "Residential";
        dt.Rows.Add(_drwSegment);
        _drwSegment = dt.NewRow();
        _drwSegment["Id"] = "3";
        _drwSegment["Name"] = "Business";
        dt.Rows.Add(_drwSegment);
        _drwSegment = dt.NewRow();
        _drwSegment["Id"] = "4";
        _drwSegment["Name"] = "Registered Office";
        dt.Rows.Add(_drwSegment);
        _drwSegment = dt.NewRow();
        _drwSegment["Id"] = "5";
        _drwSegment["Name"] = "Unspecified";
        dt.Rows.Add(_drwSegment);
        // The same five-row table feeds the address type combos of the current, permanent and
        // jurisdiction sections, so their Id values line up.
        oAspxHelper.Bind_Combo(cmbAddressType, dt, "Name", "Id", 0);
        oAspxHelper.Bind_Combo(cmbPaddressType, dt, "Name", "Id", 0);
        oAspxHelper.Bind_Combo(cmbJDAddType, dt, "Name", "Id", 0);
    }

    private void BindJDAddressType()
    {
        DataTable dt = new DataTable();
        dt.Clear();
        dt.Columns.Add("Id");
        dt.Columns.Add("Name");
        DataRow _drwSegment;

        _drwSegment = dt.NewRow();
        _drwSegment["Id"] = "1";
        _drwSegment["Name"] = "Address in jurisdiction same as Current/Permanent/ Overseas address";
        dt.Rows.Add(_drwSegment);
        _drwSegment = dt.NewRow();
        _drwSegment["Id"] = "2";
        _drwSegment["Name"] = "Address in jurisdiction same as Correspondence/ Local address";
        dt.Rows.Add(_drwSegment);
        _drwSegment = dt.NewRow();
        _drwSegment["Id"] = "3";
        _drwSegment["Name"] = "Address in jurisdiction is different";
        dt.Rows.Add(_drwSegment);
        // These three Ids pick whether the jurisdiction address matches the
        // current/permanent/overseas address, matches the correspondence/local address, or
        // differs.
        oAspxHelper.Bind_Combo(cmbJDAddressType, dt, "Name", "Id", 0);
    }

    private void BindShowNationality()
    {
        /// <summary>
        /// For Text Box Control show nationality/country of Incorporation/Country of Tax resident other than India(as per tax laws)
        //need id field for header in list.tbl_master_country
        // Nationality is the field Name of the Control
        /// </summary>
        string SelectValue = "tbl_master_country where cou_id <> 1 and cou_country Like '%" + @"RequestLetter" + "%'";
        // The literal word RequestLetter sits inside the LIKE pattern, and cou_id <> 1 leaves the
        // country with id 1 out; nothing in this file runs or fills in this query.
        string SelectColumn = "distinct top 10 ltrim(rtrim(isnull(cou_country,''))) as Nationality,cou_id,cou_country";
        string SelectOrder = "";
        string SelectGroup = "";
        string SelectCount = "";
        // The parts are joined as value, column, order, group and count. With the three empty
        // strings above, the text ends "...cou_country $ $$": the last separator has no leading
        // space.
        string SelectWhere = SelectValue + " $" + SelectColumn + " $" + SelectOrder + " $" + SelectGroup + "$" + SelectCount;
        // Every single quote becomes \' because the whole description is placed inside a
        // single-quoted JavaScript argument. Without this, the quote before % would end that
        // string in the onkeyup script.
        SelectWhere = SelectWhere.Replace("'", "\\'");
        TxtOthr.Attributes.Add("onkeyup", "CallAjax(this,'GenericAjaxList',event,'" + SelectWhere + "')");
    }

    private void BindAddressPrf()
    {
        // Only proofs that carry at least one of the three external ids (CVL, DotEx or NDML) are
        // listed.
        DataTable dt = oDBEngine.GetDataTable("Master_AddressProof", "AddressProof_Description,AddressProof_ID", "AddressProof_CVLID is not null or AddressProof_DotExID is not null or AddressProof_NDMLId is not null");
        oAspxHelper.Bind_Combo(ComboCrpndsAdrs, dt, "AddressProof_Description", "AddressProof_ID", 0);
        // The "Select" item with value "0" is inserted after binding so that it sits above the
        // bound rows, and index 0 then selects it. The same three steps repeat for the other two
        // combos.
        ComboCrpndsAdrs.Items.Insert(0, new DevExpress.Web.ASPxEditors.ListEditItem("Select", "0"));
        ComboCrpndsAdrs.SelectedIndex = 0;
        oAspxHelper.Bind_Combo(ComboRegAdrs, dt, "AddressProof_Description", "AddressProof_ID", 0);
        ComboRegAdrs.Items.Insert(0, new DevExpress.Web.ASPxEditors.ListEditItem("Select", "0"));
        ComboRegAdrs.SelectedIndex = 0;
        oAspxHelper.Bind_Combo(cmbJDCrpndsAdrs, dt, "AddressProof_Description", "AddressProof_ID", 0);
        cmbJDCrpndsAdrs.Items.Insert(0, new DevExpress.Web.ASPxEditors.ListEditItem("Select", "0"));
        cmbJDCrpndsAdrs.SelectedIndex = 0;
    }

    private void BindPEP()
    {
        DataTable dt = oDBEngine.GetDataTable("Master_PoliticalConnection", "PoliticalConnection_Description,PoliticalConnection_ID", null);
        // Both radio lists show the same political connection choices, keyed by
        // PoliticalConnection_ID.
        oAspxHelper.Bind_RadioButtonList(rdPEP, dt, "PoliticalConnection_Description", "PoliticalConnection_ID", 0);
        oAspxHelper.Bind_RadioButtonList(rdCHPep, dt, "PoliticalConnection_Description", "PoliticalConnection_ID", 0);
    }

    private void BindIPVContactType()
    {
        // The value field is cnt_prefix, not a numeric id. Only the EM, SB, BO and RA contact
        // types are offered to the two IPV combos.
        DataTable dt = oDBEngine.GetDataTable("tbl_master_contactType", "cnttpy_contactType,cnt_prefix", "cnt_prefix ='EM' or cnt_prefix ='SB' or cnt_prefix ='BO' or cnt_prefix ='RA'");
        oAspxHelper.Bind_Combo(ComboIPVConType, dt, "cnttpy_contactType", "cnt_prefix", 0);
        oAspxHelper.Bind_Combo(ComboCHIPVConType, dt, "cnttpy_contactType", "cnt_prefix", 0);
    }

    private void BindShowIPVName(string CntType, System.Web.UI.WebControls.TextBox TxtIPV)
    {
        ///<summary>
        /// For Text Box Control Show IPV Details
        //need id field for header in list.tbl_master_contact
        /// </summary>
        string SelectValue = "tbl_master_contact where cnt_contactType = '" + (CntType ?? string.Empty).Replace("'", "''") + "' " + "and (" + "cnt_firstName Like '%" + @"RequestLetter" + "%')";
        string SelectColumn = string.Empty;

        // These are reference comparisons against the two page text boxes. For any other text box
        // SelectColumn stays empty, so the column part of the query description is blank.
        if (TxtIPV == TxtIPVby)
        {
            // The Designation column is built as "Main~designation~internalId". isnull leaves the
            // middle part empty when cnt_designation matches no tbl_master_designation row.
            SelectColumn = "distinct top 10 Ltrim(Rtrim(isnull(cnt_firstName,'')))+' '+Ltrim(Rtrim(isnull(cnt_middleName,'')))+' '+ Ltrim(Rtrim(isnull(cnt_lastName,''))) Name,'Main~'+isnull((select deg_designation from tbl_master_designation where deg_id=cnt_designation),'')+'~'+cnt_internalId Designation,cnt_contactType,cnt_firstName,cnt_middleName,cnt_lastName";
        }
        else if (TxtIPV == TxtCHIPVby)
        {
            // This is the same column list as above except that the Designation prefix is
            // "Partner~" instead of "Main~".
            SelectColumn = "distinct top 10 Ltrim(Rtrim(isnull(cnt_firstName,'')))+' '+Ltrim(Rtrim(isnull(cnt_middleName,'')))+' '+ Ltrim(Rtrim(isnull(cnt_lastName,''))) Name,'Partner~'+isnull((select deg_designation from tbl_master_designation where deg_id=cnt_designation),'')+'~'+cnt_internalId Designation,cnt_contactType,cnt_firstName,cnt_middleName,cnt_lastName";
        }
        string SelectOrder = "";
        string SelectGroup = "";
        string SelectCount = "";
        string SelectWhere = SelectValue + " $" + SelectColumn + " $" + SelectOrder + " $" + SelectGroup + "$" + SelectCount;
        SelectWhere = SelectWhere.Replace("'", "\\'");
        // The handler is attached to whichever text box was passed in, so one method serves both
        // IPV fields.
        TxtIPV.Attributes.Add("onkeyup", "CallAjax(this,'GenericAjaxList',event,'" + SelectWhere + "')");
    }
    #endregion


    private DataSet ForKRADocId(string Companyid, string ApplicatnNo)
    {
        // Each entry follows the pattern name|db type|size|value|direction. Companyid,
        // ApplicatnNo, _UserID, ClntType and oDBEngine.GetDate() are concatenated into the entries
        // as text.
        String[] feildwithValues ={ "Company|" + GenericStoreProcedure.ParamDBType.Int + "|10|" + Companyid + "|" + GenericStoreProcedure.ParamType.In, "User|" + GenericStoreProcedure.ParamDBType.Int + "|10|" + _UserID + "|" + GenericStoreProcedure.ParamType.In, "CreatedateTime|" + GenericStoreProcedure.ParamDBType.DateTime + "|0|" + oDBEngine.GetDate() + "|" + GenericStoreProcedure.ParamType.In, "AppliNo|" + GenericStoreProcedure.ParamDBType.Int + "|16|" + ApplicatnNo + "|" + GenericStoreProcedure.ParamType.In, "ClientType|" + GenericStoreProcedure.ParamDBType.Int + "|1|" + ClntType + "|" + GenericStoreProcedure.ParamType.In };
        // A new GenericStoreProcedure is stored in the shared field on every call, replacing any
        // instance held there.
        oGenericStoreProcedure = new GenericStoreProcedure();
        DataSet ds = oGenericStoreProcedure.Procedure_DataSet(feildwithValues, "Update_KRADocID");
        return ds;
    }

}
