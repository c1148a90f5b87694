/*
 * Handles server callbacks for two grids on a registration page. The partner grid keeps its rows
 * in a per-application XML file under ../KRA/KRADoc. Its edit form is filled from the XML row
 * whose RowID matches the grid's editing row, and a delete removes that row from the file and
 * rebinds the grid. The entry-record grid's custom callback dispatches on the first '~'-separated
 * token of its parameter string, and in ADD mode each fetched page of existing clients is cached
 * as its own XML file, so a later visit to that page binds from the file. BindFilter and
 * SearchByNavigation branch on EntryType, which only FetchClientDetail, FetchClientDetailForEdit
 * and BindUnSavedEntries assign, and results reach the browser through JSProperties such as
 * cpRefreshNavPanel and cpSetGlobalFields.
 */
#region USING_DIRECTIVES

using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxEditors;
using System.IO;
using System.Xml;
using BusinessLogicLayer;
using System.Web.Configuration;
using System.Net.Mail;
using System.Xml.XPath;
#endregion

public partial class KRA_Pages_RegistrationForm : System.Web.UI.Page, System.Web.UI.ICallbackEventHandler
{
    /// <summary>
    /// Fills the partner edit form: binds each lookup combo from its master table, wires the lookup
    /// box for the IPV-by field, then copies the stored texts of the edited row into the combos and
    /// sets the IPV date. Binding comes first because the texts set afterwards, and the state check
    /// that reads the combo's Value, refer to items in those lists.
    /// </summary>
    protected void GvCHRecord_HtmlEditFormCreated(object sender, ASPxGridViewEditFormEventArgs e)
    {
        //---------------------------Initialization-----------------------------//
        GvCHRecord.JSProperties["cpStateOthrShow"] = null;
        ASPxTextBox txtCHAddress1Text = (ASPxTextBox)GvCHRecord.FindEditFormTemplateControl("TxtCHAddress1E");
        ASPxTextBox txtCHAddress2Text = (ASPxTextBox)GvCHRecord.FindEditFormTemplateControl("TxtCHAddress2E");
        ASPxTextBox txtCHAddress3Text = (ASPxTextBox)GvCHRecord.FindEditFormTemplateControl("TxtCHAddress3E");
        ASPxComboBox chCityCmb = (ASPxComboBox)GvCHRecord.FindEditFormTemplateControl("ComboCHCityE");
        ASPxComboBox chStateCmb = (ASPxComboBox)GvCHRecord.FindEditFormTemplateControl("ComboCHStateE");
        ASPxComboBox chCountryCmb = (ASPxComboBox)GvCHRecord.FindEditFormTemplateControl("ComboCHCountryE");
        ASPxComboBox pepCombo = (ASPxComboBox)GvCHRecord.FindEditFormTemplateControl("ComboPEP");
        ASPxComboBox relationCombo = (ASPxComboBox)GvCHRecord.FindEditFormTemplateControl("ComboRelWthapliE");
        ASPxComboBox chIpvContactTypeCombo = (ASPxComboBox)GvCHRecord.FindEditFormTemplateControl("ComboCHIPVConTypeE");
        TextBox txtIpvBy = (TextBox)GvCHRecord.FindEditFormTemplateControl("TxtCHIPVbyE");
        ASPxDateEdit dtIpvDE = (ASPxDateEdit)GvCHRecord.FindEditFormTemplateControl("CHIpvDtE");
        ASPxTextBox txtStateOth = (ASPxTextBox)GvCHRecord.FindEditFormTemplateControl("TxtStateCHOthrE");
        // This always points at the "_Inserting" file for the current application, company and
        // profile type, and it overwrites the shared KraXMLPath member, so any later code using
        // KraXMLPath sees this path.
        KraXMLPath = "../KRA/KRADoc/KRAPartnerRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_Inserting";

        // editRowIndex is the position in the XML table of the row whose RowID matches the grid's
        // editing row. The loop keeps the last match, and with no match the index stays 0, so the
        // first stored row fills the form. Example: stored RowIDs "1","2","3" and editing "3" give
        // index 2.
        int editRowIndex = 0;
        // The editing row is found by its visible index, and its RowID is the key shared with the
        // XML rows.
        string vRowID = GvCHRecord.GetRowValues(GvCHRecord.EditingRowVisibleIndex, "RowID").ToString();
        DataSet dsInd1 = oGenericXML.ReadXml(KraXMLPath);
        for (int i = 0; i < dsInd1.Tables[0].Rows.Count; i++)
        {
            if (dsInd1.Tables[0].Rows[i]["RowID"].ToString() == vRowID)
            {
                editRowIndex = i;
            }
        }


        // The IPV contact type list is limited to the four prefixes in this filter. The prefix
        // becomes the item value and the contact type name the shown text.
        DataTable dt_ip_by = oDBEngine.GetDataTable("tbl_master_contactType", "cnttpy_contactType,cnt_prefix", "cnt_prefix ='EM' or cnt_prefix ='SB' or cnt_prefix ='BO' or cnt_prefix ='RA'");
        oAspxHelper.Bind_Combo(chIpvContactTypeCombo, dt_ip_by, "cnttpy_contactType", "cnt_prefix", 0);
        // City, state and country combos show names and keep the master ids as item values.
        DataTable dt_ChCity = oDBEngine.GetDataTable("tbl_master_city", "city_name,city_id", null);
        oAspxHelper.Bind_Combo(chCityCmb, dt_ChCity, "city_name", "city_id", 0);
        DataTable dt_ChState = oDBEngine.GetDataTable("tbl_master_state", "state,id", null);
        oAspxHelper.Bind_Combo(chStateCmb, dt_ChState, "state", "id", 0);
        // "Others" is appended after binding with the value "99". The check further down treats
        // that value as the cue for cpStateOthrShow.
        chStateCmb.Items.Add(new ListEditItem("Others", "99"));
        DataTable dt_ChCountry = oDBEngine.GetDataTable("tbl_master_country", "cou_country,cou_id", null);
        oAspxHelper.Bind_Combo(chCountryCmb, dt_ChCountry, "cou_country", "cou_id", 0);


        // The relation list is filled from the profession master, shown by name with pro_id as the
        // value.
        DataTable dt_rel = oDBEngine.GetDataTable("tbl_master_profession", "pro_id,pro_professionName", null);
        oAspxHelper.Bind_Combo(relationCombo, dt_rel, "pro_professionName", "pro_id", 0);
        // "Select" with value "0" is inserted at position 0, so it sits before every bound
        // profession.
        relationCombo.Items.Insert(0, new ListEditItem("Select", "0"));

        // The PEP combo is filled from the political connection master, with the description shown
        // and the ID as the value.
        DataTable dt_rel2 = oDBEngine.GetDataTable("Master_PoliticalConnection", "PoliticalConnection_Description,PoliticalConnection_ID", null);
        oAspxHelper.Bind_Combo(pepCombo, dt_rel2, "PoliticalConnection_Description", "PoliticalConnection_ID", 0);

        #region Bind Ip/Partner
        // Lookup spec for the IPV-by box. It is a table clause limited to SB contacts whose first
        // name contains RequestLetter, plus display columns that build a full name and a
        // "Partner~designation~internal id" string.
        string selectQuery = "tbl_master_contact where cnt_contactType = 'SB' and (cnt_firstName Like '%RequestLetter%')";
        string displayColumns = "distinct top 10 Ltrim(Rtrim(isnull(cnt_firstName,'')))+' '+Ltrim(Rtrim(isnull(cnt_middleName,'')))+' '+ Ltrim(Rtrim(isnull(cnt_lastName,''))) Name,'Partner~'+isnull((select deg_designation from tbl_master_designation where deg_id=cnt_designation),'')+'~'+cnt_internalId Designation,cnt_contactType,cnt_firstName,cnt_middleName,cnt_lastName";
        string orderByClause = "";
        string whereClause = "";
        string tableJoins = "";
        // The pieces are joined with "$" separators into one string for CallAjax. The empty order,
        // join and where parts still keep their separators, so the number of segments stays the
        // same whichever parts are empty.
        string KeyNVal = selectQuery + " $" + displayColumns + " $" + orderByClause + " $" + tableJoins + "$" + whereClause;

        // Single quotes in the SQL text are escaped as \' because the string is placed inside a
        // single-quoted JavaScript argument of the onkeyup handler. An unescaped quote would end
        // that argument early.
        KeyNVal = KeyNVal.Replace("'", "\\'");
        txtIpvBy.Attributes.Add("onkeyup", "CallAjax(this,'GenericAjaxList',event,'" + KeyNVal + "')");
        #endregion


        // The combos are set by their stored display text, not by id, taken from the row found
        // above.
        chCountryCmb.Text = dsInd1.Tables[0].Rows[editRowIndex]["CountryText"].ToString();
        chStateCmb.Text = dsInd1.Tables[0].Rows[editRowIndex]["StateText"].ToString();
        chCityCmb.Text = dsInd1.Tables[0].Rows[editRowIndex]["CityText"].ToString();
        relationCombo.Text = dsInd1.Tables[0].Rows[editRowIndex]["RelText"].ToString();
        pepCombo.Text = dsInd1.Tables[0].Rows[editRowIndex]["PepText"].ToString();
        chIpvContactTypeCombo.Text = dsInd1.Tables[0].Rows[editRowIndex]["IPVContactTypeText"].ToString();



        // The value sent in cpStateOthrShow depends on whether the state combo now holds the
        // "Others" item added above: the character 'T' for value "99", 'F' for anything else.
        if (Convert.ToString(chStateCmb.Value) == "99")
        {
            GvCHRecord.JSProperties["cpStateOthrShow"] = 'T';
        }
        else
        {
            GvCHRecord.JSProperties["cpStateOthrShow"] = 'F';
        }
        // Address boxes that already hold text get a black fore color, and empty ones keep their
        // default color.
        if (txtCHAddress1Text.Text != "")
        {
            txtCHAddress1Text.ForeColor = System.Drawing.Color.Black;
        }
        if (txtCHAddress2Text.Text != "")
        {
            txtCHAddress2Text.ForeColor = System.Drawing.Color.Black;
        }
        if (txtCHAddress3Text.Text != "")
        {
            txtCHAddress3Text.ForeColor = System.Drawing.Color.Black;
        }            
        // An empty stored IPV date falls back to the date from oDBEngine.GetDate(). Any other text
        // is parsed with Convert.ToDateTime, which throws on text it cannot read as a date.
        if (dsInd1.Tables[0].Rows[editRowIndex]["IPVDate"].ToString() == "")
        {
            dtIpvDE.Date = oDBEngine.GetDate();
        }
        else
        {
            dtIpvDE.Date = Convert.ToDateTime(dsInd1.Tables[0].Rows[editRowIndex]["IPVDate"].ToString());
        }
    }

    /// <summary>
    /// Deletes a partner row from the XML file rather than from a data source: Delete_Row_XML
    /// removes it, the grid's own delete is cancelled, and the grid is rebound. The file name here
    /// ends in FormStatus, while the edit form handler always uses "_Inserting".
    /// </summary>
    protected void GvCHRecord_RowDeleting(object sender, DevExpress.Web.Data.ASPxDataDeletingEventArgs e)
    {
        // RowID is the grid key, and the same value identifies the XML row to remove.
        string KeyValue = e.Keys["RowID"].ToString();

        KraXMLPath = "../KRA/KRADoc/KRAPartnerRecords_" + AppliNo + "_" + CompanyID + "_" + _EntryProfileType + "_" + FormStatus;
        // When the file is absent nothing below runs, so e.Cancel stays false and the grid goes on
        // with its built-in delete.
        if (File.Exists(Server.MapPath(KraXMLPath)))
        {
            //To update page after delete of row.
            GvCHRecord.JSProperties["cpAfterRowDeleted"] = null;
            // The dataset is loaded before the delete, so its row count is the count before
            // removal.
            DataSet dsInd = new DataSet();
            dsInd.ReadXml(Server.MapPath(KraXMLPath));
            // RowID is made the primary key so Rows.Find can look the row up by the grid key.
            dsInd.Tables[0].PrimaryKey = new DataColumn[] { dsInd.Tables[0].Columns["RowID"] };
            DataRow rw = dsInd.Tables[0].Rows.Find(e.Keys["RowID"]);

            // Delete_Row_XML edits the file itself. Setting e.Cancel = true then stops the grid's
            // built-in delete, so the XML file alone decides what is shown.
            oGenericXML.Delete_Row_XML(KraXMLPath, KeyValue);
            e.Cancel = true;

            // The file is checked again after the delete. If it is gone, only the "D" flag is sent
            // and the grid is not rebound.
            if (File.Exists(Server.MapPath(KraXMLPath)))
            {
                // This count comes from the dataset read before the delete. A file that held one
                // row therefore still takes the rebind-from-XML path (count 1 before removal).
                if (dsInd.Tables[0].Rows.Count > 0)
                {

                    oGenericXML.BindXmlWithGridView(GvCHRecord, KraXMLPath);
                    GvCHRecord.JSProperties["cpAfterRowDeleted"] = "D";
                }
                else
                {
                    // The single-argument BindGrid is the overload this code calls whenever there
                    // is no data to show.
                    oAspxHelper.BindGrid(GvCHRecord);

                }
                dsInd.Dispose();
                dsInd.Clear();

            }
            else
            {
                GvCHRecord.JSProperties["cpAfterRowDeleted"] = "D";
            }
        }
    }



    #region Grid General Entry Record
    /// <summary>
    /// Dispatches on the first '~'-separated token of e.Parameters. The two fetch commands start a
    /// fresh list at page 1 in ADD or EDIT mode, BindFilter and SearchByNavigation rebind a page in
    /// whatever mode EntryType holds, and BindUnSavedEntries lists the merged "_Inserting" files.
    /// Those last three read later tokens by index, so a parameter string with too few parts throws
    /// IndexOutOfRangeException.
    /// </summary>
    protected void GridEntryRecord_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
    {
        String[] QueryStr = e.Parameters.Split('~');
        string strSplitCommand = QueryStr[0];
        int NewPageCount = 0;
        // PageSize is fixed at 10 on every callback and is what cpSetGlobalFields reports. Page
        // counts, however, are computed from P_PageSize.
        PageSize = 10;
        // Both flags are cleared so only the branch that runs decides what the client receives.
        GridEntryRecord.JSProperties["cpRefreshNavPanel"] = null;
        GridEntryRecord.JSProperties["cpNoFileFound"] = null;

        if (strSplitCommand == "FetchClientDetail")
        {
            // A fetch resets to ADD mode and page 1. BindFilter and SearchByNavigation later
            // branch on EntryType and build page file names from PageNumber.
            EntryType = "ADD";
            PageNumber = 1;

            ExistingClientBind = "T";

            DataSet dsentry = new DataSet();


            // Page files are named KRARecordExistingClient_<page>_<selection>, with "/" and "\" in
            // the selection ID replaced by "-" so it stays a single file name. Example: page 1 and
            // selection "AB/12" give KRARecordExistingClient_1_AB-12. Both branches produce the
            // same name, since replacing "/" in text without one changes nothing.
            if (txtSelectionID_hidden.Text.ToString().Contains("/"))
            {
                KraXMLPath = "../KRA/KRADoc/KRARecordExistingClient_" + PageNumber.ToString() + "_" + txtSelectionID_hidden.Text.ToString().Replace("/", "-").Replace("\\", "-");
            }
            else
            {
                KraXMLPath = "../KRA/KRADoc/KRARecordExistingClient_" + PageNumber.ToString() + "_" + txtSelectionID_hidden.Text.ToString().Replace("\\", "-");
            }
            // A fetch lists what the procedure returns now: the pages kept from an earlier fetch of this selection go.
            foreach (string KeptPage in Directory.GetFiles(Server.MapPath("../KRA/KRADoc"), KraXMLPath.Replace("../KRA/KRADoc/KRARecordExistingClient_1_", "KRARecordExistingClient_*_")))
            {
                // The search pattern swaps the page-1 prefix for "KRARecordExistingClient_*_", so
                // the wildcard matches every cached page number of this selection, page 1
                // included. Example: KRARecordExistingClient_3_AB-12 is deleted too.
                File.Delete(KeptPage);
            }
            // When a page-1 file is present, the grid binds straight from it and the totals come
            // from the TotalRecord stored in its first row.
            if (File.Exists(Server.MapPath(KraXMLPath)))
            {
                oGenericXML.BindXmlWithGridView(GridEntryRecord, KraXMLPath);

                DataSet ds1 = oGenericXML.ReadXml(KraXMLPath);

                // The page count is TotalRecord divided by P_PageSize, rounded up. Example with
                // P_PageSize 10: 25 records give 25 % 10 = 5, not 0, so 25 / 10 + 1 = 3 pages,
                // while 20 records give exactly 2.
                NewPageCount = Convert.ToInt32(ds1.Tables[0].Rows[0]["TotalRecord"].ToString()) % P_PageSize == 0 ? Convert.ToInt32(ds1.Tables[0].Rows[0]["TotalRecord"].ToString()) / P_PageSize : (Convert.ToInt32(ds1.Tables[0].Rows[0]["TotalRecord"].ToString()) / P_PageSize) + 1;

                // cpRefreshNavPanel has the form "ShowBtnClick~<page>~<pages>~<total>", here
                // always page 1, e.g. "ShowBtnClick~1~3~25".
                GridEntryRecord.JSProperties["cpRefreshNavPanel"] = "ShowBtnClick~1~" + NewPageCount + "~" + Convert.ToInt32(ds1.Tables[0].Rows[0]["TotalRecord"].ToString());
            }
            else
            {
                // Otherwise the procedure is queried. The first row's TotalRecord is taken as the
                // total for the whole list, not just this page.
                dsentry = FetchClientDetail();
                if (dsentry.Tables.Count > 0)
                {
                    if (dsentry.Tables[0].Rows.Count > 0)
                    {
                        NewPageCount = Convert.ToInt32(dsentry.Tables[0].Rows[0]["TotalRecord"].ToString()) % P_PageSize == 0 ? Convert.ToInt32(dsentry.Tables[0].Rows[0]["TotalRecord"].ToString()) / P_PageSize : (Convert.ToInt32(dsentry.Tables[0].Rows[0]["TotalRecord"].ToString()) / P_PageSize) + 1;

                        oAspxHelper.BindGrid(GridEntryRecord, dsentry);
                        GridEntryRecord.JSProperties["cpRefreshNavPanel"] = "ShowBtnClick~1~" + NewPageCount + "~" + Convert.ToInt32(dsentry.Tables[0].Rows[0]["TotalRecord"].ToString());

                        // Each fetched row is written to the page-1 file, so SearchByNavigation
                        // can later bind this page from the file. Key names, types and values are
                        // matched by position, so a new field must go at the same place in all
                        // three arrays.
                        for (int i = 0; i < dsentry.Tables[0].Rows.Count; i++)
                        {
                            string[] key = { "ClntID", "FormNo", "ClientType", "ApplicatnNo", "Name", "ClntUCC", "FName", "MName", "LName", "cnt_id", "BranchName", "BranchID", "Gender", "DOB", 
                                             "CorrespondenceAddress", "Address1", "Address2", "Address3", "CrpdsCity", "CrpdsState", "CrpdsCountry", "CrpdsPin", 
                                             "RegisteredAddress", "PAddress1", "PAddress2", "PAddress3", "RegCity", "RegState", "RegCountry", "RegPin", 
                                             "Status", "StatusID", "MrgStatus", "MrgStatusID", "Proffession", "ProffessionID", "Email_Ids", "PhoneMobile_Numbers", 
                                             "FatherName", "PanCardNumber", "CreatedBy", "CreateDateTime", "TotalRecord", "ApplicantPrefix", "MotherName"};
                            string[] keyTypes = { "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S" };

                            // ApplicatnNo is written empty and ApplicantPrefix takes the
                            // NamePrefix column, and every value is stored with the type "S".
                            string[] val = {dsentry.Tables[0].Rows[i]["ClntID"].ToString(),dsentry.Tables[0].Rows[i]["FormNo"].ToString(),dsentry.Tables[0].Rows[i]["ClientType"].ToString(),"",
                                            dsentry.Tables[0].Rows[i]["Name"].ToString(), dsentry.Tables[0].Rows[i]["ClntUCC"].ToString(), dsentry.Tables[0].Rows[i]["FName"].ToString(), dsentry.Tables[0].Rows[i]["MName"].ToString(),   
                                            dsentry.Tables[0].Rows[i]["LName"].ToString(), dsentry.Tables[0].Rows[i]["cnt_id"].ToString(),dsentry.Tables[0].Rows[i]["BranchName"].ToString(), dsentry.Tables[0].Rows[i]["BranchID"].ToString(),  
                                            dsentry.Tables[0].Rows[i]["Gender"].ToString(), dsentry.Tables[0].Rows[i]["DOB"].ToString(),
                                            dsentry.Tables[0].Rows[i]["CorrespondenceAddress"].ToString(), dsentry.Tables[0].Rows[i]["Address1"].ToString(), 
                                            dsentry.Tables[0].Rows[i]["Address2"].ToString(), dsentry.Tables[0].Rows[i]["Address3"].ToString(), 
                                            dsentry.Tables[0].Rows[i]["CrpdsCity"].ToString(), dsentry.Tables[0].Rows[i]["CrpdsState"].ToString(), 
                                            dsentry.Tables[0].Rows[i]["CrpdsCountry"].ToString(), dsentry.Tables[0].Rows[i]["CrpdsPin"].ToString(),
                                            dsentry.Tables[0].Rows[i]["RegisteredAddress"].ToString(), dsentry.Tables[0].Rows[i]["PAddress1"].ToString(), 
                                            dsentry.Tables[0].Rows[i]["PAddress2"].ToString(), dsentry.Tables[0].Rows[i]["PAddress3"].ToString(), 
                                            dsentry.Tables[0].Rows[i]["RegCity"].ToString(), dsentry.Tables[0].Rows[i]["RegState"].ToString(), 
                                            dsentry.Tables[0].Rows[i]["RegCountry"].ToString(), dsentry.Tables[0].Rows[i]["RegPin"].ToString(),
                                            dsentry.Tables[0].Rows[i]["Status"].ToString(), dsentry.Tables[0].Rows[i]["StatusID"].ToString(), 
                                            dsentry.Tables[0].Rows[i]["MrgStatus"].ToString(), dsentry.Tables[0].Rows[i]["MrgStatusID"].ToString(), 
                                            dsentry.Tables[0].Rows[i]["Proffession"].ToString(), dsentry.Tables[0].Rows[i]["ProffessionID"].ToString(),
                                            dsentry.Tables[0].Rows[i]["Email_Ids"].ToString(), dsentry.Tables[0].Rows[i]["PhoneMobile_Numbers"].ToString(), 
                                            dsentry.Tables[0].Rows[i]["FatherName"].ToString(), dsentry.Tables[0].Rows[i]["PanCardNumber"].ToString(), 
                                            dsentry.Tables[0].Rows[i]["CreatedBy"].ToString(), dsentry.Tables[0].Rows[i]["CreateDateTime"].ToString(), dsentry.Tables[0].Rows[i]["TotalRecord"].ToString()
                                            ,dsentry.Tables[0].Rows[i]["NamePrefix"].ToString(), dsentry.Tables[0].Rows[i]["MotherName"].ToString()};

                            string ModuleInfo = "KRA";

                            oGenericXML.Add_XML(KraXMLPath, key, keyTypes, val, ModuleInfo);
                        }
                    }
                    else
                    {
                        oAspxHelper.BindGrid(GridEntryRecord);
                    }
                }
                else
                {
                    oAspxHelper.BindGrid(GridEntryRecord);
                }
            }
            // cpSetGlobalFields carries "PageSize~PageNumber", e.g. "10~1".
            GridEntryRecord.JSProperties["cpSetGlobalFields"] = PageSize.ToString() + '~' + PageNumber.ToString();
        }
        // BindFilter reads QueryStr[1] as a page number and QueryStr[2] as the mode. "s" shows the
        // filter row and moves to the given page, while "All" clears the filter and returns to
        // page 1. Any other mode leaves PageNumber unchanged.
        if (strSplitCommand == "BindFilter")
        {
            if (QueryStr[2] == "s")
            {
                GridEntryRecord.Settings.ShowFilterRow = true;
                PageNumber = Convert.ToInt32(QueryStr[1]);
            }
            if (QueryStr[2] == "All")
            {
                GridEntryRecord.FilterExpression = string.Empty;
                PageNumber = 1;
                // Page 1 is bound again, so the rows read on Edit come from page 1's list.
                if (EntryType == "ADD") KraXMLPath = "../KRA/KRADoc/KRARecordExistingClient_1_" + txtSelectionID_hidden.Text.ToString().Replace("/", "-").Replace("\\", "-");
            }

            // This branch neither reads nor writes page files; it always queries again. With an
            // EntryType other than ADD or EDIT, such as "AddEdit" after BindUnSavedEntries, ds
            // stays a DataSet with no tables and the grid is bound empty.
            DataSet ds = new DataSet();
            if (EntryType == "ADD")
            {
                ds = FetchClientDetail();
            }
            else if (EntryType == "EDIT")
            {
                ds = MergedClientDetailForedit();
            }
            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    NewPageCount = Convert.ToInt32(ds.Tables[0].Rows[0]["TotalRecord"].ToString()) % P_PageSize == 0 ? Convert.ToInt32(ds.Tables[0].Rows[0]["TotalRecord"].ToString()) / P_PageSize : (Convert.ToInt32(ds.Tables[0].Rows[0]["TotalRecord"].ToString()) / P_PageSize) + 1;
                    oAspxHelper.BindGrid(GridEntryRecord, ds);
                    // The nav panel reports the current PageNumber rather than 1, e.g.
                    // "ShowBtnClick~2~3~25" when filtering on page 2.
                    GridEntryRecord.JSProperties["cpRefreshNavPanel"] = "ShowBtnClick" + '~' + PageNumber + '~' + NewPageCount + "~" + Convert.ToInt32(ds.Tables[0].Rows[0]["TotalRecord"].ToString());
                }
                else
                {
                    oAspxHelper.BindGrid(GridEntryRecord);
                }
            }
            else
            {
                oAspxHelper.BindGrid(GridEntryRecord);
            }
            GridEntryRecord.JSProperties["cpSetGlobalFields"] = PageSize.ToString() + '~' + PageNumber.ToString();
        }

        // SearchByNavigation reads QueryStr[1] as a page number and QueryStr[2] as the move.
        // RightNav adds 10, LeftNav subtracts 10, and PageNav keeps the number; any other move
        // leaves the target at 0. Example: "SearchByNavigation~4~RightNav" goes to page 14.
        if (strSplitCommand == "SearchByNavigation")
        {
            string LeftRightPageNavigation = string.Empty;
            string NoOfDisplayPages = string.Empty;
            int PageNoNavigation = 0;

            NoOfDisplayPages = QueryStr[1];
            LeftRightPageNavigation = QueryStr[2];

            if (LeftRightPageNavigation == "RightNav")
            {
                PageNoNavigation = (Convert.ToInt32(NoOfDisplayPages)) + 10;
            }
            if (LeftRightPageNavigation == "LeftNav")
            {
                PageNoNavigation = Convert.ToInt32(NoOfDisplayPages) - 10;
            }
            if (LeftRightPageNavigation == "PageNav")
            {
                PageNoNavigation = Convert.ToInt32(NoOfDisplayPages);
            }

            DataSet ds = new DataSet();
            // PageNumber is set before the page file name is built, so the name carries the target
            // page.
            PageNumber = PageNoNavigation;
            if (EntryType == "ADD")
            {
                if (txtSelectionID_hidden.Text.ToString().Contains("/"))
                {
                    KraXMLPath = "../KRA/KRADoc/KRARecordExistingClient_" + PageNumber.ToString() + "_" + txtSelectionID_hidden.Text.ToString().Replace("/", "-").Replace("\\", "-");
                }
                else
                {
                    KraXMLPath = "../KRA/KRADoc/KRARecordExistingClient_" + PageNumber.ToString() + "_" + txtSelectionID_hidden.Text.ToString().Replace("\\", "-");
                }
                // A cached page file is bound directly. The nav panel then echoes the move and the
                // number the client sent, e.g. "RightNav~4~3~25", not the computed target page.
                if (File.Exists(Server.MapPath(KraXMLPath)))
                {
                    oGenericXML.BindXmlWithGridView(GridEntryRecord, KraXMLPath);

                    ds = oGenericXML.ReadXml(KraXMLPath);
                    NewPageCount = Convert.ToInt32(ds.Tables[0].Rows[0]["TotalRecord"].ToString()) % P_PageSize == 0 ? Convert.ToInt32(ds.Tables[0].Rows[0]["TotalRecord"].ToString()) / P_PageSize : (Convert.ToInt32(ds.Tables[0].Rows[0]["TotalRecord"].ToString()) / P_PageSize) + 1;

                    GridEntryRecord.JSProperties["cpRefreshNavPanel"] = QueryStr[2] + '~' + QueryStr[1] + '~' + NewPageCount + "~" + Convert.ToInt32(ds.Tables[0].Rows[0]["TotalRecord"].ToString());
                }
                else
                {
                    // With no cached file the page is queried, and the block below binds it and
                    // writes it to the page file.
                    ds = FetchClientDetail();
                }
            }
            else if (EntryType == "EDIT")
            {
                ds = MergedClientDetailForedit();
            }
            // This block runs for EDIT, and for ADD only when no page file existed. For any other
            // EntryType ds has no tables, so the grid is rebound empty only when no file is at the
            // current KraXMLPath; otherwise nothing is bound in this callback.
            if (EntryType == "EDIT" || (!File.Exists(Server.MapPath(KraXMLPath))))
            {
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        NewPageCount = Convert.ToInt32(ds.Tables[0].Rows[0]["TotalRecord"].ToString()) % P_PageSize == 0 ? Convert.ToInt32(ds.Tables[0].Rows[0]["TotalRecord"].ToString()) / P_PageSize : (Convert.ToInt32(ds.Tables[0].Rows[0]["TotalRecord"].ToString()) / P_PageSize) + 1;

                        oAspxHelper.BindGrid(GridEntryRecord, ds);
                        GridEntryRecord.JSProperties["cpRefreshNavPanel"] = QueryStr[2] + '~' + QueryStr[1] + '~' + NewPageCount + "~" + Convert.ToInt32(ds.Tables[0].Rows[0]["TotalRecord"].ToString());
                        // Only ADD pages are cached, so EDIT pages are queried on every visit.
                        if (EntryType == "ADD")
                        {
                            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                            {
                                // These keys stop at TotalRecord, so pages cached here carry no
                                // ApplicantPrefix or MotherName, unlike the page-1 file written by
                                // FetchClientDetail.
                                string[] key = { "ClntID", "FormNo", "ClientType", "ApplicatnNo", "Name", "ClntUCC", "FName", "MName", "LName", "cnt_id", "BranchName", "BranchID", "Gender", "DOB", 
                                             "CorrespondenceAddress", "Address1", "Address2", "Address3", "CrpdsCity", "CrpdsState", "CrpdsCountry", "CrpdsPin", 
                                             "RegisteredAddress", "PAddress1", "PAddress2", "PAddress3", "RegCity", "RegState", "RegCountry", "RegPin", 
                                             "Status", "StatusID", "MrgStatus", "MrgStatusID", "Proffession", "ProffessionID", "Email_Ids", "PhoneMobile_Numbers", 
                                             "FatherName", "PanCardNumber", "CreatedBy", "CreateDateTime", "TotalRecord"};
                                string[] keyTypes = { "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S", "S" };

                                string[] val = {ds.Tables[0].Rows[i]["ClntID"].ToString(),ds.Tables[0].Rows[i]["FormNo"].ToString(),ds.Tables[0].Rows[i]["ClientType"].ToString(),"",
                                            ds.Tables[0].Rows[i]["Name"].ToString(), ds.Tables[0].Rows[i]["ClntUCC"].ToString(), ds.Tables[0].Rows[i]["FName"].ToString(), ds.Tables[0].Rows[i]["MName"].ToString(),   
                                            ds.Tables[0].Rows[i]["LName"].ToString(), ds.Tables[0].Rows[i]["cnt_id"].ToString(),ds.Tables[0].Rows[i]["BranchName"].ToString(), ds.Tables[0].Rows[i]["BranchID"].ToString(),  
                                            ds.Tables[0].Rows[i]["Gender"].ToString(), ds.Tables[0].Rows[i]["DOB"].ToString(),
                                            ds.Tables[0].Rows[i]["CorrespondenceAddress"].ToString(), ds.Tables[0].Rows[i]["Address1"].ToString(), 
                                            ds.Tables[0].Rows[i]["Address2"].ToString(), ds.Tables[0].Rows[i]["Address3"].ToString(), 
                                            ds.Tables[0].Rows[i]["CrpdsCity"].ToString(), ds.Tables[0].Rows[i]["CrpdsState"].ToString(), 
                                            ds.Tables[0].Rows[i]["CrpdsCountry"].ToString(), ds.Tables[0].Rows[i]["CrpdsPin"].ToString(),
                                            ds.Tables[0].Rows[i]["RegisteredAddress"].ToString(), ds.Tables[0].Rows[i]["PAddress1"].ToString(), 
                                            ds.Tables[0].Rows[i]["PAddress2"].ToString(), ds.Tables[0].Rows[i]["PAddress3"].ToString(), 
                                            ds.Tables[0].Rows[i]["RegCity"].ToString(), ds.Tables[0].Rows[i]["RegState"].ToString(), 
                                            ds.Tables[0].Rows[i]["RegCountry"].ToString(), ds.Tables[0].Rows[i]["RegPin"].ToString(),
                                            ds.Tables[0].Rows[i]["Status"].ToString(), ds.Tables[0].Rows[i]["StatusID"].ToString(), 
                                            ds.Tables[0].Rows[i]["MrgStatus"].ToString(), ds.Tables[0].Rows[i]["MrgStatusID"].ToString(), 
                                            ds.Tables[0].Rows[i]["Proffession"].ToString(), ds.Tables[0].Rows[i]["ProffessionID"].ToString(),
                                            ds.Tables[0].Rows[i]["Email_Ids"].ToString(), ds.Tables[0].Rows[i]["PhoneMobile_Numbers"].ToString(), 
                                            ds.Tables[0].Rows[i]["FatherName"].ToString(), ds.Tables[0].Rows[i]["PanCardNumber"].ToString(), 
                                            ds.Tables[0].Rows[i]["CreatedBy"].ToString(), ds.Tables[0].Rows[i]["CreateDateTime"].ToString(),ds.Tables[0].Rows[i]["TotalRecord"].ToString()};

                                string ModuleInfo = "KRA";

                                oGenericXML.Add_XML(KraXMLPath, key, keyTypes, val, ModuleInfo);
                            }
                        }

                    }
                    else
                    {
                        oAspxHelper.BindGrid(GridEntryRecord);
                    }
                }
                else
                {
                    oAspxHelper.BindGrid(GridEntryRecord);
                }
            }
            // cpSetGlobalFields reports the target page, e.g. "10~14".
            GridEntryRecord.JSProperties["cpSetGlobalFields"] = PageSize.ToString() + '~' + PageNumber.ToString();
        }

        // Switches to EDIT mode at page 1 and takes CompanyID from the company combo. The merged
        // list is bound directly, and nothing is written to page files.
        if (strSplitCommand == "FetchClientDetailForEdit")
        {
            EntryType = "EDIT";
            PageNumber = 1;
            CompanyID = ComboCompany.Value.ToString();

            DataSet dsentry = MergedClientDetailForedit();
          
            if (dsentry.Tables.Count > 0)
            {
                if (dsentry.Tables[0].Rows.Count > 0)
                {
                    NewPageCount = Convert.ToInt32(dsentry.Tables[0].Rows[0]["TotalRecord"].ToString()) % P_PageSize == 0 ? Convert.ToInt32(dsentry.Tables[0].Rows[0]["TotalRecord"].ToString()) / P_PageSize : (Convert.ToInt32(dsentry.Tables[0].Rows[0]["TotalRecord"].ToString()) / P_PageSize) + 1;

                    oAspxHelper.BindGrid(GridEntryRecord, dsentry);
                    GridEntryRecord.JSProperties["cpRefreshNavPanel"] = "ShowBtnClick~1~" + NewPageCount + "~" + Convert.ToInt32(dsentry.Tables[0].Rows[0]["TotalRecord"].ToString());

                }
                else
                {
                    oAspxHelper.BindGrid(GridEntryRecord);
                }
            }
            else
            {
                oAspxHelper.BindGrid(GridEntryRecord);
            }
            GridEntryRecord.JSProperties["cpSetGlobalFields"] = PageSize.ToString() + '~' + PageNumber.ToString();
        }

        // BindUnSavedEntries merges the company's "_Inserting" XML files for the current profile
        // type into one combined file and lists it. Profiles F and P share one list built from
        // both kinds of file.
        if (strSplitCommand == "BindUnSavedEntries")
        {
            string vCompanyID = QueryStr[1];
            // The company ID goes into file search patterns and the combined file name. An ID
            // holding any character the platform disallows in file names is turned away with an
            // empty grid and cpNoFileFound "T".
            if (vCompanyID.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                oAspxHelper.BindGrid(GridEntryRecord);
                GridEntryRecord.JSProperties["cpNoFileFound"] = "T";
                return;
            }
            CompanyID = vCompanyID;
            string folderName = Server.MapPath("../KRA/KRADoc/");

            string strCombined = null;
            // The patterns match names that start with "KRA_" and end with the company ID, profile
            // letter and "_Inserting", e.g. KRA_7_C01_F_Inserting for company C01. A profile type
            // other than F, P, M or C leaves strCombined null.
            if (_EntryProfileType == "F" || _EntryProfileType == "P")
            {
                string[] listOfFiles = Directory.GetFiles(Server.MapPath("../KRA/KRADoc/"), "KRA_*" + CompanyID + "_F_Inserting");
                string[] listOfFiles2 = Directory.GetFiles(Server.MapPath("../KRA/KRADoc/"), "KRA_*" + CompanyID + "_P_Inserting");

                string[] fileNames = new string[listOfFiles.Length + listOfFiles2.Length];
                listOfFiles.CopyTo(fileNames, 0); // Copies listOfFiles to fileNames starting at index 0
                listOfFiles2.CopyTo(fileNames, listOfFiles.Length); // Copies listOfFiles2 to fileNames after listOfFiles

                strCombined = oGenericXML.AppendXMLFiles(folderName, fileNames);
            }
            else if (_EntryProfileType == "M")
            {
                string[] listOfFiles = Directory.GetFiles(Server.MapPath("../KRA/KRADoc/"), "KRA_*" + CompanyID + "_M_Inserting");
                strCombined = oGenericXML.AppendXMLFiles(folderName, listOfFiles);
            }
            else if (_EntryProfileType == "C")
            {
                string[] listOfFiles = Directory.GetFiles(Server.MapPath("../KRA/KRADoc/"), "KRA_*" + CompanyID + "_C_Inserting");
                strCombined = oGenericXML.AppendXMLFiles(folderName, listOfFiles);
            }

            //move the combined file

            string combinedXmlName = "../KRA/KRADoc/" + CompanyID+"_Combined_" + _EntryProfileType;
            // An older combined file is discarded first, because File.Move throws when the
            // destination already exists.
            if (File.Exists(Server.MapPath(combinedXmlName)))
            {
                oGenericXML.Discard_XML(combinedXmlName);
            }

            // File.Exists returns false for null. An unrecognised profile type, or a merged path
            // that does not exist, therefore ends in the empty grid with cpNoFileFound "T".
            if (File.Exists(strCombined))
            {
                System.IO.File.Move(strCombined, Server.MapPath(combinedXmlName));

                //update serial no
                XmlDataSource XMLDS = new XmlDataSource();
                XMLDS.DataFile = Server.MapPath(combinedXmlName);
                // Each KRA node's first child is overwritten with its 1-based position. Rows
                // merged from several files thus get one run 1, 2, 3 in document order, whatever
                // serials they carried. The file is saved after every node.
                for (int nodeCounter = 0; nodeCounter < XMLDS.GetXmlDocument().SelectNodes("NewDataSet/KRA").Count; nodeCounter++)
                {
                    XmlNode nodeToChange = XMLDS.GetXmlDocument().SelectNodes("NewDataSet/KRA").Item(nodeCounter);
                    int IntSno = nodeCounter + 1;
                    nodeToChange.ChildNodes[0].InnerText = IntSno.ToString();
                    XMLDS.Save();
                }

                // Name and the two address columns are added to the dataset for display only; the
                // combined file keeps the separate parts.
                DataSet dsInd1 = oGenericXML.ReadXml(combinedXmlName);
                dsInd1.Tables[0].Columns.Add("Name", typeof(string));
                dsInd1.Tables[0].Columns.Add("RegisteredAddress", typeof(string));
                dsInd1.Tables[0].Columns.Add("CorrespondenceAddress", typeof(string));

                for (int i = 0; i < dsInd1.Tables[0].Rows.Count; i++)
                {
                    // Parts are joined with single spaces even when empty, so "A", "", "B" gives
                    // "A  B". RegisteredAddress takes Adrs1-3 and CorrespondenceAddress takes
                    // PAdrs1-3.
                    dsInd1.Tables[0].Rows[i]["Name"] = dsInd1.Tables[0].Rows[i]["FName"].ToString() + " " + dsInd1.Tables[0].Rows[i]["MName"].ToString() + " " + dsInd1.Tables[0].Rows[i]["LName"].ToString();
                    dsInd1.Tables[0].Rows[i]["RegisteredAddress"] = dsInd1.Tables[0].Rows[i]["Adrs1"].ToString() + " " + dsInd1.Tables[0].Rows[i]["Adrs2"].ToString() + " " + dsInd1.Tables[0].Rows[i]["Adrs3"].ToString();
                    dsInd1.Tables[0].Rows[i]["CorrespondenceAddress"] = dsInd1.Tables[0].Rows[i]["PAdrs1"].ToString() + " " + dsInd1.Tables[0].Rows[i]["PAdrs2"].ToString() + " " + dsInd1.Tables[0].Rows[i]["PAdrs3"].ToString();
                }

                oAspxHelper.BindGrid(GridEntryRecord, dsInd1);
                // EntryType "AddEdit" and a KraXMLPath pointing at the combined file are left for
                // later callbacks. BindFilter and SearchByNavigation query nothing in this mode.
                EntryType = "AddEdit";
                KraXMLPath = combinedXmlName;
            }
            else
            {
                oAspxHelper.BindGrid(GridEntryRecord);
                GridEntryRecord.JSProperties["cpNoFileFound"] = "T";
            }
        }
    }
    #endregion

}
