/*
 * Runs a page that lists KYC records for a chosen date range, company, client type and KRA agency,
 * lets the user select rows and export them to a flat file, cancel earlier batches and download
 * the file. Nearly every grid and panel callback goes through DataFetchandGridBind, which sends
 * the filter controls to the stored procedure Kra_Export_Fetch and either binds the result tables
 * to the grids ("Screen") or writes table 3 to disk and logs the file in Trans_ExportFiles
 * ("Export"). The flow is ordered: the grid's "Next" callback stores the selected IDs in session
 * and proposes a batch number; the panel's "Export" callback writes the file and stores its name
 * and path in session; cmbExport_SelectedIndexChanged then finds that logged file and streams it.
 * Session also holds the last result table, which the nested detail grid filters by batch.
 */
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxCallbackPanel;
using DevExpress.Web.ASPxPopupControl;
using PelleRia;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Web.SessionState;
using System.IO;
public partial class KRA_Kra_Export : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Helpers are created again inside each handler before use, because page instances do not
    /// survive between requests.
    /// </summary>
    AspxHelper oAspxHelper;
    GenericStoreProcedure oGenericStoreProcedure;
    GenericMethod oGenericMethod ;
    DBEngine oDBEngine;
    /// <summary>
    /// Filled only by the "Export" panel callback, from the batch number the client sends.
    /// </summary>
    string updatebatchnumber = "";
    /// <summary>
    /// idfilename and idfilepath hold the name and relative path read back from Trans_ExportFiles
    /// by cmbExport_SelectedIndexChanged; export_function reads idfilepath.
    /// </summary>
    string idfilename = string.Empty;
    string idfilepath = string.Empty;
    string exportFileId;
    /// <summary>
    /// File name from the last export, kept in session so the download postback can find the logged
    /// row again.
    /// </summary>
    public string filename
    {
        get { return (string)Session["file"]; }
        set { Session["file"] = value; }
    }
    /// <summary>
    /// Web-relative path under KRA/ExportFiles/NEWKRA; export_function maps it from the parent
    /// folder with "..\\".
    /// </summary>
    public string savefilepath
    {
        get { return (string)Session["filepath"]; }
        set { Session["filepath"] = value; }
    }
    /// <summary>
    /// Last table 0 bound from Kra_Export_Fetch, kept in session so DetailGrid_Init can filter it
    /// per master row without running the procedure again.
    /// </summary>
    public DataTable Dtjournalchild
    {
        get { return (DataTable)Session["journaltablechild"]; }
        set { Session["journaltablechild"] = value; }
    }
     /// <summary>
     /// A plain instance field, not session, so a value set in one request is gone in the next; the
     /// export path sets it again from the hidden field or result table 2.
     /// </summary>
     string batchnumber;
    public string P_batchnumber
    {
        get { return this.batchnumber; }
        set { this.batchnumber = value; }
    }
    /// <summary>
    /// Comma-separated kycmain_id values from the "Next" callback, or "0" when nothing is selected;
    /// the export passes them as the procedure's ids parameter.
    /// </summary>
    public string P_SelectedIds
    {
        get { return (string)Session["SelectedIds"]; }
        set { Session["SelectedIds"] = value; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {

       

        // Both startup scripts are registered before the lock check below, so they run even when
        // that check returns early.
        Page.ClientScript.RegisterStartupScript(this.GetType(), "heightL", "<script>height();</script>");

        Page.ClientScript.RegisterStartupScript(this.GetType(), "pageload", "<script>PageLoad();</script>");
        
        if (!IsPostBack)
        {
            
            // A new visit starts with no selection carried over from an earlier use of the page.
            P_SelectedIds = "";
            oGenericMethod = new GenericMethod();
            oAspxHelper = new AspxHelper();
            // Both date pickers default to the date kept in Session["serverdate"], which must be
            // present and convertible.
            dtDate.Date = Convert.ToDateTime(Session["serverdate"].ToString());
            dtToDate.Date = Convert.ToDateTime(Session["serverdate"].ToString());
            ddlimtype.Items.Clear();
            DataTable DTimtype= oGenericMethod.GetDataTable("Select KRAStaticData_Value as value,KRAStaticData_ID as ID from Config_KRAStaticData where KRAStaticData_Type='Intermediary Role' and KRAStaticData_KRAId='2'");
            if (DTimtype.Rows.Count > 0)
            {
                oAspxHelper.Bind_Combo(ddlimtype, DTimtype, "value", "ID", 0);
            }
            // Session["userCompanyHierarchy"] is placed into the IN list as it is, so it must
            // already be a comma-separated list of IDs.
            DataTable DTExport = oGenericMethod.GetDataTable("Select cmp_Name as value,cmp_internalid as ID from tbl_master_company where cmp_internalid in(" + HttpContext.Current.Session["userCompanyHierarchy"].ToString() + ")");
            if (DTExport.Rows.Count > 0)
            {
                oAspxHelper.Bind_Combo( ddlcompanytype, DTExport, "value", "ID", 0);
            }
            // The CASE puts the four named agencies first through fourth; any other short name
            // gets NULL, which SQL Server sorts before them in ascending order.
            DataTable DTClientype= oGenericMethod.GetDataTable("select KycRA_ShortName as value,KycRA_ID as ID from Master_KycRA order by case when KycRA_ShortName='ndml' then 1 when KycRA_ShortName='dotex' then 2 when KycRA_ShortName='CVL' then 3 when KycRA_ShortName='CKYC' then 4 end");
            if (DTClientype.Rows.Count > 0)
            {
                oAspxHelper.Bind_Combo(ddlExportType, DTClientype, "value", "ID", 0);
            }
            
        }
        // These client flags are cleared on every request, so client handlers only react to values
        // set during the current one.
        GvAuthRecord.JSProperties["cpEmpty"] = "";
        GvAuthRecord.JSProperties["cpEmptyoth"] = "";
        BatchCancelGrid.JSProperties["cpEmpty"] = "";
        GvAuthRecord.JSProperties["cpopenpopup"] = "";
        GvAuthRecord.JSProperties["cptotaldoc"] = null;
        GvAuthRecord.JSProperties["cpexportdoc"] = null;
        GvAuthRecord.JSProperties["cpbatchnumber"] = null;
        CbpSuggestdocument.JSProperties["cpcancelbatch"] = null;
        CbpSuggestdocument.JSProperties["cpbatchexist"] = null;
        GvAuthRecord.JSProperties["cpexportidentifier"] = "";
        CbpSuggestdocument.JSProperties["cpclose"] = "";
        CbpSuggestdocument.JSProperties["cpdownload"] = "";
        GvAuthRecord.JSProperties["cpvalidate"] = null;
       
        oGenericMethod = new GenericMethod();
        // Builds one string of "name [ login ] " entries for every other active user whose current
        // activity is this menu, joined by "','", with the quotes then removed; e.g. two users
        // give "A [ a1 ] ,B [ b1 ] ". If there are none, the result is 'NA'.
        DataTable DTlockrecord = oGenericMethod.GetDataTable("Declare @usename varchar(max) select @usename=coalesce(@usename+''',''', '') + Convert(varchar,user_name+' [ '+user_loginId+' ] ') from  tbl_master_user,tbl_trans_menu where user_id<>'" + Session["UserID"].ToString()+"' and mnu_menuName='Export KYC Data For KRAs' and mnu_id=user_activity and user_status='1' set @usename=REPLACE(@usename,'''','') select isnull(@usename,'NA')");
        // When another user has this screen open, the message is shown and the rest of the load,
        // including the grid rebind, is skipped.
        if (DTlockrecord.Rows[0][0].ToString() != "NA")
        {
            Page.ClientScript.RegisterStartupScript(this.GetType(), "messageshow", "<script>message('" + DTlockrecord.Rows[0][0] + "');</script>");
            return;
        }
        // The client sets hdngridbindornot to ask for a rebind on a full postback;
        // DataFetchandGridBind clears it again.
        if (hdngridbindornot.Value != "")
        {
          
            DataFetchandGridBind("NA", "L", "Screen");
        }
    }

    /// <summary>
    /// The parameter is "type~kraId"; an empty one disables the combo, and a non-empty one without
    /// '~' makes the [1] index throw.
    /// </summary>
    protected void cddlimtype_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        oGenericMethod = new GenericMethod();
        oAspxHelper = new AspxHelper();
        ddlimtype.Items.Clear();
        string parameter = e.Parameter.ToString();
        if (!string.IsNullOrEmpty(parameter))
        {
            ddlimtype.Enabled = true;
            DataTable DTimtype = oGenericMethod.GetDataTable("Select KRAStaticData_Value as value,KRAStaticData_ID as ID from Config_KRAStaticData where KRAStaticData_Type='" + parameter.Split('~')[0].Replace("'", "''") + "' and KRAStaticData_KRAId='" + parameter.Split('~')[1].Replace("'", "''") + "'");
            if (DTimtype.Rows.Count > 0)
            {
                oAspxHelper.Bind_Combo(ddlimtype, DTimtype, "value", "ID", 0);
            }
        }
        else
            ddlimtype.Enabled = false;

        
    }

    /// <summary>
    /// id is the ids parameter ("NA" or a comma list), mode picks the procedure's branch ("L", "S",
    /// "childgrid" or an agency name/value), and exportmode is "Screen" for binding or "Export" for
    /// writing the file.
    /// </summary>
    private void DataFetchandGridBind(string id, string mode, string exportmode)
    {
       
        DataSet DTexportdata = new DataSet(); oAspxHelper = new AspxHelper();
        oGenericStoreProcedure=new GenericStoreProcedure();
        oGenericMethod = new GenericMethod();
        // Each entry is "name|dbtype|size|value|direction", which GenericStoreProcedure splits
        // into a procedure parameter.
        string[] procParams = new string[12];
        procParams[0] = "fromdate|" + GenericStoreProcedure.ParamDBType.DateTime + "|20|" + dtDate.Date.ToString("yyyy-MM-dd") + "|" + GenericStoreProcedure.ParamType.Input;
        procParams[1] = "todate|" + GenericStoreProcedure.ParamDBType.DateTime + "|20|" + dtToDate.Date.ToString("yyyy-MM-dd") + "|" + GenericStoreProcedure.ParamType.Input;
        procParams[2] = "ids|" + GenericStoreProcedure.ParamDBType.Nvarchar + "|-1|" + id + "|" + GenericStoreProcedure.ParamType.Input;
        procParams[3] = "mode|" + GenericStoreProcedure.ParamDBType.Nvarchar + "|10|" + mode + "|" + GenericStoreProcedure.ParamType.Input;
        procParams[4] = "authorizefor|" + GenericStoreProcedure.ParamDBType.Nvarchar + "|1|" + CmbRecordChoser.SelectedItem.Value + "|" + GenericStoreProcedure.ParamType.Input;
        procParams[5] = "Userid|" + GenericStoreProcedure.ParamDBType.Nvarchar + "|10|" + HttpContext.Current.Session["userid"].ToString() + "|" + GenericStoreProcedure.ParamType.Input;
        // The company ID is sent wrapped in single quotes inside the value.
        procParams[6] = "Company|" + GenericStoreProcedure.ParamDBType.Nvarchar + "|500|'" + ddlcompanytype.SelectedItem.Value.ToString().Trim() + "'|" + GenericStoreProcedure.ParamType.Input;
        // Only the first character of the client type value is sent.
        procParams[7] = "Clienttype|" + GenericStoreProcedure.ParamDBType.Nvarchar + "|10|" + ddlClientType.SelectedItem.Value.ToString().Substring(0, 1).Trim() + "|" + GenericStoreProcedure.ParamType.Input;
        procParams[8] = "Exporttype|" + GenericStoreProcedure.ParamDBType.Nvarchar + "|10|" + ddlExportType.SelectedItem.Text.Trim() + "|" + GenericStoreProcedure.ParamType.Input;
        procParams[9] = "Exportmode|" + GenericStoreProcedure.ParamDBType.Nvarchar + "|10|" + exportmode.Trim() + "|" + GenericStoreProcedure.ParamType.Input;
        // IMType is sent empty when no intermediary role text is shown.
        if (ddlimtype.Text != "")
            procParams[10] = "IMType|" + GenericStoreProcedure.ParamDBType.Nvarchar + "|10|" + ddlimtype.SelectedItem.Value.ToString().Trim() + "|" + GenericStoreProcedure.ParamType.Input;
        else
            procParams[10] = "IMType|" + GenericStoreProcedure.ParamDBType.Nvarchar + "|10||" + GenericStoreProcedure.ParamType.Input;
        // With chkparamucc checked the batch number comes from hdnbatchnumber, otherwise from
        // hdnbatch.
        if (chkparamucc.Checked)
            procParams[11] = "BatchNumber|" + GenericStoreProcedure.ParamDBType.Nvarchar + "|10|" + hdnbatchnumber.Value + "|" + GenericStoreProcedure.ParamType.Input;
        else
            procParams[11] = "BatchNumber|" + GenericStoreProcedure.ParamDBType.Nvarchar + "|10|" + hdnbatch.Value + "|" + GenericStoreProcedure.ParamType.Input;
            
            DTexportdata = oGenericStoreProcedure.Procedure_DataSet(procParams, "Kra_Export_Fetch");
        if (hdngridbindornot.Value != "")
        {
          
            // Cleared after the fetch so the next page load does not rebind again.
            hdngridbindornot.Value ="";
        }
        if (exportmode != "Export")
        { 
            if (DTexportdata.Tables[0] != null && DTexportdata.Tables[1] != null)
            {

                if (DTexportdata.Tables.Count > 0)
                {
                    if (DTexportdata.Tables[0].Rows.Count > 0)
                    {
                        if ((object)CmbRecordChoser.SelectedItem.Value == "U")
                        {
                            // Table 1's first cell becomes the batch number; childgrid mode fills
                            // the partner popup grid, otherwise the main grid and the session copy
                            // are filled.
                            P_batchnumber = DTexportdata.Tables[1].Rows[0][0].ToString();

                            if (mode == "childgrid")
                            {
                                oAspxHelper.BindGrid(DTexportdata.Tables[0], gridpartner);
                                gridpartner.JSProperties["cpopencontrol"] = "open";
                               
                            }
                            else
                            {
                                Dtjournalchild = DTexportdata.Tables[0];
                                oAspxHelper.BindGrid(DTexportdata.Tables[0], GvAuthRecord);
                               
                            }
                        }
                        else
                        {

                            if (DTexportdata.Tables.Count > 0 && DTexportdata.Tables[0].Rows.Count > 0)
                            {

                                // In this branch table 1 holds batch summaries for the cancel
                                // grid, and the session copy of table 0 supplies that grid's
                                // detail rows.
                                Dtjournalchild = DTexportdata.Tables[0];
                                if (DTexportdata.Tables[1].Rows.Count > 0)
                                {
                                    oAspxHelper.BindGrid(DTexportdata.Tables[1], BatchCancelGrid);
                                }
                                else
                                {
                                    oAspxHelper.BindGrid(BatchCancelGrid);
                                   
                                }
                            }
                           
                            
                            
                        }
                    }
                    else
                    {
                        // With no rows both grids are emptied; "cpEmpty" or "cpEmptyoth" tells the
                        // client which empty message fits the record chooser.
                        oAspxHelper.BindGrid(GvAuthRecord);
                        oAspxHelper.BindGrid(BatchCancelGrid);
                        BatchCancelGrid.JSProperties["cpEmpty"] = "nullvalue";
                        if (CmbRecordChoser.SelectedItem.Value.ToString() == "L")
                        {

                            GvAuthRecord.JSProperties["cpEmpty"] = "nullvalue";
                        }
                        else
                        {

                            GvAuthRecord.JSProperties["cpEmptyoth"] = "nullvalue";
                        }

                      
                    }

                }
                else
                {
                    oAspxHelper.BindGrid(GvAuthRecord);
                    if (CmbRecordChoser.SelectedItem.Value.ToString() == "L")
                    {
                        
                        GvAuthRecord.JSProperties["cpEmpty"] = "nullvalue";
                    }
                    else
                    {
                       
                        GvAuthRecord.JSProperties["cpEmptyoth"] = "nullvalue";
                    }
                   
                   

                }
            }
            else
            {
                oAspxHelper.BindGrid(GvAuthRecord);
                if (CmbRecordChoser.SelectedItem.Value.ToString() == "L")
                {
                    
                    GvAuthRecord.JSProperties["cpEmpty"] = "nullvalue";
                }
                else
                {
                    
                    GvAuthRecord.JSProperties["cpEmptyoth"] = "nullvalue";
                }

               

            }

        }
        else
        {
            if (DTexportdata != null && DTexportdata.Tables.Count > 0)
            {
                // The export needs rows in both table 0 and table 1; otherwise only "cpmessage" is
                // set.
                if (DTexportdata.Tables[0].Rows.Count > 0 && DTexportdata.Tables[1].Rows.Count > 0)
                {



                    // When hdnexcel is "excel" no file is written and the flag is cleared instead.
                    if (hdnexcel.Value != "excel")
                    {
                        if (chkparamucc.Checked)
                            P_batchnumber = hdnbatchnumber.Value;
                        else
                            P_batchnumber = DTexportdata.Tables[2].Rows[0][0].ToString();

                        string fcode = "";
                        DateTime gsystime = System.DateTime.Now;
                        // Day and month are padded to two digits: day 5 gives "05", month 11 stays
                        // "11".
                        DateTime serverdatetime = Convert.ToDateTime(gsystime.ToString());
                        String DT;
                        if (serverdatetime.Date.Day >= 10)
                        { DT = serverdatetime.Date.Day.ToString(); }
                        else { DT = "0" + serverdatetime.Date.Day.ToString(); }
                        String MON;
                        if (serverdatetime.Date.Month >= 10)
                        { MON = serverdatetime.Date.Month.ToString(); }
                        else { MON = "0" + serverdatetime.Date.Month.ToString(); }
                       
                            // Agency value "4" gets a name of FI code, branch code, DDMMYYYYHHMMSS
                            // and "_U" plus the batch, e.g. hour 9, minute 7, second 30 add
                            // "090730".
                            if (ddlExportType.SelectedItem.Value.ToString() == "4")
                        {
                            string Fi = string.Empty;
                            string BRANCHCODE = string.Empty;
                            string phour;
                            // Each time part reads DateTime.Now separately, and single digits get
                            // a leading zero.
                            if (System.Convert.ToString(System.DateTime.Now.Hour).Length <= 1)
                                phour = "0" + System.Convert.ToString(System.DateTime.Now.Hour);
                            else
                                phour = System.Convert.ToString(System.DateTime.Now.Hour);

                            string pminuts;
                            if (System.Convert.ToString(System.DateTime.Now.Minute).Length <= 1)
                                pminuts = "0" + System.Convert.ToString(System.DateTime.Now.Minute);
                            else
                                pminuts = System.Convert.ToString(System.DateTime.Now.Minute);

                            string psecs;
                            if (System.Convert.ToString(System.DateTime.Now.Second).Length <= 1)
                                psecs = "0" + System.Convert.ToString(System.DateTime.Now.Second);
                            else
                                psecs = System.Convert.ToString(System.DateTime.Now.Second);

                            fcode = DT + MON + serverdatetime.Date.Year;
                            fcode = fcode + phour + pminuts + psecs;

                            // FI and branch codes come from the Config_KRA row for agency 4; they
                            // stay empty when no row exists.
                            DataTable Dtfi = oGenericMethod.GetDataTable("select isnull(KRA_IntermediaryID,'') as FICode from Config_KRA where KRA_Agency=4");
                            if (Dtfi != null && Dtfi.Rows.Count > 0)
                            {
                                Fi = System.Convert.ToString(Dtfi.Rows[0]["FICode"]);
                            }

                            DataTable Dtbranch = oGenericMethod.GetDataTable("select ISNULL(BranchCode,'') as BranchCode from Config_KRA where KRA_Agency=4");
                            if (Dtbranch != null && Dtbranch.Rows.Count > 0)
                            {
                                BRANCHCODE = System.Convert.ToString(Dtbranch.Rows[0]["BranchCode"]);
                            }


                            filename = Fi + "_" + BRANCHCODE + "_" + fcode + "_U" + P_batchnumber;
                        }
                        else
                        {
                            // Other agencies use YYYYMMDD: "KYC_" + client type + "_" + date +
                            // ".T" + batch, e.g. day 5 of month 3 gives "...03" + "05" and batch
                            // "00000042" gives ".T00000042".
                            fcode = serverdatetime.Date.Year + MON + DT;
                            filename = "KYC_"+ddlClientType.SelectedItem.Value.ToString()+"_" + fcode + ".T" + P_batchnumber;
                        }
                        
                       
                        // The relative path goes to session for the download step, and the mapped
                        // physical path is used for writing.
                        savefilepath = "KRA/ExportFiles/NEWKRA/" + filename;
                        string path = Server.MapPath("../KRA/ExportFiles/NEWKRA/") + filename;

                        if (!Directory.Exists(Server.MapPath("../KRA/ExportFiles")))
                        {
                            Directory.CreateDirectory(Server.MapPath("../KRA/ExportFiles"));
                        }
                        if (!Directory.Exists(Server.MapPath("../KRA/ExportFiles/NEWKRA")))
                        {
                            Directory.CreateDirectory(Server.MapPath("../KRA/ExportFiles/NEWKRA"));
                        }


                        // The file is written only when table 3 has rows; the counts sent to the
                        // client below are set either way.
                        if (DTexportdata.Tables[3].Rows.Count > 0)
                        {
                            // false overwrites a file of the same name instead of appending.
                            using (StreamWriter output = new StreamWriter(path, false))
                            {

                                foreach (DataRow row in DTexportdata.Tables[3].Rows)
                                {
                                    int count = DTexportdata.Tables[3].Columns.Count;
                                    for (int col = 0; col < count; col++)
                                    {

                                        // Column values are written back to back with no
                                        // separator, and DBNull columns are skipped, so table 3
                                        // must already hold fixed or delimited text.
                                        if (!Convert.IsDBNull(row[col]))
                                        {
                                            output.Write(row[col]);
                                        }

                                    }
                                    // Each row ends with the writer's newline.
                                    output.Write(output.NewLine);
                                }
                            }
                            oGenericMethod = new GenericMethod();

                            //insert into export table
                            string table = "Trans_ExportFiles";
                            string columns = "ExportFiles_Segment,ExportFiles_BatchNumber,ExportFiles_Type,ExportFiles_Name,ExportFiles_Path,ExportFiles_CreateUser,ExportFiles_CreateDateTime ";
                            // The create date is stored as DateTime.Now.ToShortDateString();
                            // cmbExport_SelectedIndexChanged matches on the same string, so it
                            // only finds the row on the same day and under the same culture.
                            string values = "'" + Session["userlastsegment"].ToString() + "','" + P_batchnumber.Replace("'", "''") + "','KRA_" + ddlExportType.SelectedItem.Text.Replace("'", "''") + "','" + filename.Replace("'", "''") + "','" + savefilepath.Replace("'", "''") + "','" + Session["userid"].ToString() + "','" + DateTime.Now.ToShortDateString() + "'";
                         
                            // The argument is "SPECIFICCOL~table~columns~values" for the generic
                            // insert procedure.
                            oGenericMethod.CallGeneric_StoreProcedure("InsertIntoTable", "SPECIFICCOL~" + table + "~" + columns + "~" + values + "");



                        }
                        // Table 2's first cell is reported as both total and success count, and
                        // failure is reported as zero; "cpclose" and "cpdownload" tell the client
                        // to close the popup and start the download.
                        CbpSuggestdocument.JSProperties["cpall"] = DTexportdata.Tables[2].Rows[0][0].ToString();
                        CbpSuggestdocument.JSProperties["cpsuccess"] = DTexportdata.Tables[2].Rows[0][0].ToString();
                        CbpSuggestdocument.JSProperties["cpfail"] = "0";
                        CbpSuggestdocument.JSProperties["cpclose"] = "Close";
                        CbpSuggestdocument.JSProperties["cpdownload"] = "downloadcomplete";
                       

                    }
                    else
                        hdnexcel.Value = "";
                }

                else
                    CbpSuggestdocument.JSProperties["cpmessage"] = "message";

            } 
           

        }
    }
    /// <summary>
    /// Auto-filtering needs the data source bound again before the grid applies the filter.
    /// </summary>
    protected void GvAuthRecord_ProcessColumnAutoFilter(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewAutoFilterEventArgs e)
    {
        DataFetchandGridBind("NA", "L", "Screen");
    }
    protected void GvAuthRecord_CustomCallback(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewCustomCallbackEventArgs e)
    {

        // Clears every flag this callback may set, so the client does not act on values left from
        // an earlier response.
        GvAuthRecord.JSProperties["cpEmpty"] = "";GvAuthRecord.JSProperties["cpvalidate"] = "";GvAuthRecord.JSProperties["cpEmptyoth"] = "";
        CbpSuggestdocument.JSProperties["cpcancelbatch"] = null;
        GvAuthRecord.JSProperties["cptotaldoc"] = null;GvAuthRecord.JSProperties["cpexportdoc"] = null;GvAuthRecord.JSProperties["cpbatchnumber"] = null;
        GvAuthRecord.JSProperties["cpexportidentifier"] = "";
        oAspxHelper = new AspxHelper();
        string[] callbackParams = e.Parameters.Split('~');
        // "s" shows the filter row; "All" clears the filter and hides the row; both fetch in mode
        // "S".
        if (callbackParams[0] == "s")
        {
            GvAuthRecord.Settings.ShowFilterRow = true;
            DataFetchandGridBind("NA", "S", "Screen");
        }
        if (callbackParams[0] == "All")
        {
            GvAuthRecord.FilterExpression = string.Empty;
            GvAuthRecord.Settings.ShowFilterRow = false;
            DataFetchandGridBind("NA", "S", "Screen");
        }
        if (callbackParams[0] == "Show" || callbackParams[0] == "U" || callbackParams[0] == "A" || callbackParams[0] == "L")
        {
            // oGenericMethod here is the instance Page_Load created on this request. A company row
            // with no KRA intermediary ID blocks the fetch and sets "cpvalidate" to
            // "imidnotexist".
            DataTable DTclientid = oGenericMethod.GetDataTable("select * from tbl_master_company where isnull(cmp_KRAIntermediaryID,'')='' and cmp_internalid='" + ddlcompanytype.SelectedItem.Value.ToString().Trim().Replace("'", "''") + "'");
            if (DTclientid.Rows.Count > 0)
            {
                GvAuthRecord.JSProperties["cpvalidate"] = "imidnotexist";
            }
            else
                DataFetchandGridBind("NA", "L", "Screen");
        }
        if (callbackParams[0] == "Next")
        {

            P_SelectedIds = "";
            // The selected kycmain_id values of all visible rows are joined with a trailing comma
            // and counted.
            int vCount = this.GvAuthRecord.VisibleRowCount;
            int vResultCheckedCount = 0;
            for (int i = 0; i < vCount; i++)
            {

                if (GvAuthRecord.Selection.IsRowSelected(i))
                {


                    P_SelectedIds = P_SelectedIds + this.GvAuthRecord.GetRowValues(i, "kycmain_id").ToString() + ",";
                    vResultCheckedCount++;

                }
            }
            oGenericMethod = new GenericMethod();
            DataTable DTBATCHNO = new DataTable();
            if (ddlExportType.SelectedItem.Text.ToUpper() != "DOTEX")
            {
                 // Next batch number is the highest logged batch for this agency type plus one,
                 // left-padded with zeros to 8 digits (41 gives "00000042"); DOTEX uses 3 digits
                 // (41 gives "042").
                 DTBATCHNO= oGenericMethod.GetDataTable("select Right(REPLICATE('0',8)+cast(isnull(max(ExportFiles_BatchNumber),0)+1 as varchar(8)),8) as batchnumber from Trans_ExportFiles where ExportFiles_Segment='1' and ExportFiles_Type='KRA_" + ddlExportType.SelectedItem.Text.Trim().Replace("'", "''") + "'");
            }
            else
            {
                DTBATCHNO = oGenericMethod.GetDataTable("select Right(REPLICATE('0',3)+cast(isnull(max(ExportFiles_BatchNumber),0)+1 as varchar(3)),3) as batchnumber from Trans_ExportFiles where ExportFiles_Segment='1' and ExportFiles_Type='KRA_" + ddlExportType.SelectedItem.Text.Trim().Replace("'", "''") + "'");
            
            }
         
            P_batchnumber = DTBATCHNO.Rows[0][0].ToString();

            // Drops the trailing comma: "12,15," becomes "12,15"; no selection becomes "0".
            P_SelectedIds = string.IsNullOrEmpty(P_SelectedIds) ? "0" : P_SelectedIds.Substring(0, P_SelectedIds.LastIndexOf(','));

            // The client uses these values to show the export popup with total, selected count and
            // proposed batch.
            GvAuthRecord.JSProperties["cptotaldoc"] = vCount;
            GvAuthRecord.JSProperties["cpexportdoc"] = vResultCheckedCount;
            GvAuthRecord.JSProperties["cpbatchnumber"] = P_batchnumber;
            GvAuthRecord.JSProperties["cpexportidentifier"] = "open";


        }



    }
    protected void GvAuthRecord_HtmlRowCreated(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewTableRowEventArgs e)
    {
        // Header, footer and group rows have no data values, so they are skipped.
        if (e.RowType != GridViewRowType.Data) return;
        string kycid = e.GetValue("kycmain_id").ToString();
        string partner = e.GetValue("partner").ToString();
        string batchNumber = e.GetValue("batchnumber").ToString();
        // For partner rows, cell 11 becomes a link that opens the partner popup for that KYC ID.
        if (partner == "Yes")
        {
            e.Row.Cells[11].Style.Add("cursor", "hand");
            e.Row.Cells[11].ToolTip = "Click Here To View !";
            e.Row.Cells[11].Attributes.Add("onclick", "javascript:openpopupgridc('" + kycid + "');");
            e.Row.Cells[11].Style.Add("color", "Blue");
            e.Row.Cells[11].Style.Add("text-decoration", "underline");
        }
        // Rows that already have a batch number hide the selection checkbox in cell 0 and show a
        // success icon instead, so they cannot be selected again.
        if (batchNumber != "")
        {
            e.Row.Cells[0].Controls[0].Visible = false;
            e.Row.Cells[0].ToolTip = "AllReady Exported";
            e.Row.Cells[0].Attributes.Add("Style", "background: url(../CentralData/images/success_16.png) no-repeat center center");

        }

    }

   
    /// <summary>
    /// Parameters are "Cancelbatch~batch" or "Export~batch"; the flags it sets are cleared first.
    /// </summary>
    protected void CbpSuggestdocument_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        CbpSuggestdocument.JSProperties["cpcancelbatch"] = null;
        CbpSuggestdocument.JSProperties["cpbatchexist"] = null;
        CbpSuggestdocument.JSProperties["cpmessage"] = null;
        string[] callbackParams = e.Parameter.Split('~');
        if (callbackParams[0] == "Cancelbatch")
        {
            string batchnumber = e.Parameter.Split('~')[1];
            oGenericMethod = new GenericMethod();
            // Cancelling clears export time, user, batch and agency on every KYC row of that batch
            // for the selected agency; the grid is rebound and success reported only when at least
            // one row changed.
            int update = oGenericMethod.Update_Table("Master_KYCMain", "KYCMain_ExportDateTime=null,KYCMain_ExportUser=null,KYCMain_BatchNumber=null,Kycmain_kraID=null", "KYCMain_BatchNumber='" + batchnumber.Replace("'", "''") + "' and Kycmain_kraID='" + ddlExportType.SelectedItem.Value.ToString().Replace("'", "''") + "'");
            if (update > 0)
            {
                DataFetchandGridBind("NA", "L", "Screen");
                CbpSuggestdocument.JSProperties["cpcancelbatch"] = "successfullycancel";
            }

        }
        if (callbackParams[0] == "Export")
        {
            updatebatchnumber = e.Parameter.Split('~')[1];
            oGenericMethod = new GenericMethod();
            DataTable dt = oGenericMethod.GetDataTable("SELECT ExportFiles_BatchNumber,* FROM Trans_ExportFiles" +
                   " where ExportFiles_Segment='1' and ExportFiles_Type='KRA_"+ddlExportType.SelectedItem.Text.Replace("'", "''")+"' and ExportFiles_BatchNumber='" + updatebatchnumber.Replace("'", "''") + "'");
            // A batch number already logged for this agency type is refused with "cpbatchexist"
            // and nothing is written.
            if (dt != null && dt.Rows.Count > 0)
            {
                CbpSuggestdocument.JSProperties["cpbatchexist"] = "Exist";

            }
            else
            {
                // The agency's display text is passed as the procedure's mode, and the IDs saved
                // by the "Next" callback as its ids.
                DataFetchandGridBind(P_SelectedIds, ddlExportType.SelectedItem.Text.ToString(), "Export");
            }
        }
    }


    protected void cmbExport_SelectedIndexChanged(object sender, EventArgs e)
    {
        oGenericMethod = new GenericMethod();
        // Finds the file logged by the export using the session name and path, the current user,
        // today's short date and the hidden batch number.
        DataTable dt = oGenericMethod.GetDataTable("Trans_ExportFiles", "ExportFiles_ID", "ExportFiles_Segment='1' and ExportFiles_Type='KRA_" + ddlExportType.SelectedItem.Text.Replace("'", "''") + "'  and ExportFiles_Name='" + Convert.ToString(filename).Replace("'", "''") + "' and ExportFiles_Path='" + Convert.ToString(savefilepath).Replace("'", "''") + "' and ExportFiles_CreateUser='" + Session["userid"].ToString() + "' and ExportFiles_CreateDateTime='" + DateTime.Now.ToShortDateString() + "' and ExportFiles_BatchNumber='" + hdnbatchnumber.Value.Replace("'", "''") + "'");
        if (dt.Rows.Count > 0)
        {
            exportFileId = dt.Rows[0][0].ToString();

        }
        // With no match, exportFileId is null and concatenates as an empty ID, so this query finds
        // nothing and idfilepath stays empty.
        DataTable dt1 = oGenericMethod.GetDataTable("Trans_ExportFiles", "ExportFiles_Name,ExportFiles_Path", "ExportFiles_Segment='1' and ExportFiles_Type='KRA_" + ddlExportType.SelectedItem.Text.Replace("'", "''") + "' and ExportFiles_CreateUser='" + Session["userid"].ToString() + "' and ExportFiles_ID='" + exportFileId + "'");
        if (dt1.Rows.Count > 0)
        {
            idfilename = dt1.Rows[0][0].ToString();
            idfilepath = dt1.Rows[0][1].ToString();
        }

        export_function();

    }
    protected void export_function()
    {
        // The stored path is relative to the site, so it is mapped from one folder up.
        string path = Server.MapPath("..\\" + idfilepath);
        System.IO.FileInfo file = new System.IO.FileInfo(path);
        if (file.Exists)
        {
            // FileInfo.Name has no backslash, so f[0] is the whole file name.
            string[] f = file.Name.Split('\\');
            Response.Clear();
            Response.AddHeader("Content-Disposition", "attachment;filename=" + f[0]);
            Response.AddHeader("Content-Length", file.Length.ToString());
            Response.ContentType = "application/octet-stream";
            // Headers are flushed before the file body, and Response.End stops the page so no page
            // markup follows the file.
            Response.Flush();
            Response.WriteFile(file.FullName);
            Response.End();
        }
    }
    protected void cmbExport1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Unlike the panel's export, this passes the agency's value rather than its text as the
        // mode.
        DataFetchandGridBind(P_SelectedIds, ddlExportType.SelectedItem.Value.ToString(), "Export");
    }
    protected void BatchCancelGrid_CustomCallback(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewCustomCallbackEventArgs e)
    {
        string[] callbackParams = e.Parameters.Split('~');

        // Same commands as the main grid: "Show" fetches in mode "L", while "s" and "All" show or
        // clear the filter row and fetch in mode "S".
        if (callbackParams[0] == "Show")
        {
            DataFetchandGridBind("NA", "L", "Screen");
        }
        if (callbackParams[0] == "s")
        {

            BatchCancelGrid.Settings.ShowFilterRow = true;
            DataFetchandGridBind("NA", "S", "Screen");
        }
        if (callbackParams[0] == "All")
        {
            BatchCancelGrid.FilterExpression = string.Empty;
            BatchCancelGrid.Settings.ShowFilterRow = false;

            DataFetchandGridBind("NA", "S", "Screen");
        }
    }
    /// <summary>
    /// Copies the session table and deletes rows whose batch number differs from the master row;
    /// AcceptChanges removes them, e.g. master batch "042" keeps only rows with "042".
    /// </summary>
    protected void DetailGrid_Init(object sender, EventArgs e)
    {
        ASPxGridView detailGrid = sender as ASPxGridView;
        DataTable childdv = new DataTable();
        // Copy keeps the session table untouched for the other detail rows.
        childdv = Dtjournalchild.Copy();
        string bnumber = detailGrid.GetMasterRowFieldValues("batchnumber").ToString();
        for (int i = 0; i < childdv.Rows.Count; i++)
        {
            if (childdv.Rows[i]["batchnumber"].ToString().Trim() != bnumber.Trim())
            {
                childdv.Rows[i].Delete();
            }
        }
        childdv.AcceptChanges();
        detailGrid.Caption = "DETAIL VIEW OF CANCEL BATCHES";
        detailGrid.DataSource = childdv;
        detailGrid.DataBind();
    }
    protected void Batchcancelgrid_HtmlRowCreated(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewTableRowEventArgs e)
    {
        if (e.RowType != GridViewRowType.Data) return;

        string batchnumber = e.GetValue("batchnumber").ToString();
        string itemcount = e.GetValue("Counting").ToString();
        // Cell 1 of each batch row becomes a link that opens the cancel popup with its batch
        // number and item count.
        if (batchnumber != "")
        {

            e.Row.Cells[1].ToolTip = "Click to cancel Batch";

                e.Row.Cells[1].Style.Add("cursor", "hand");
                e.Row.Cells[1].Attributes.Add("onclick", "javascript:openpopupgrid('" + batchnumber + "','" + itemcount + "');");
                e.Row.Cells[1].Style.Add("color", "Blue");
                e.Row.Cells[1].Style.Add("text-decoration", "underline");
           
        }




    }
    protected void gridpartner_CustomCallback(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewCustomCallbackEventArgs e)
    {
        // The first "~" part is the KYC ID; "childgrid" mode binds only the partner grid.
        string kycId = e.Parameters.Split('~')[0];
        // Cleared first so the popup opens only when the fetch sets it again.
        gridpartner.JSProperties["cpopencontrol"]=null;
        DataFetchandGridBind(kycId, "childgrid", "Screen");
    }

}
