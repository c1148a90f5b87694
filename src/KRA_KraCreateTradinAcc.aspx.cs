/*
 * Lists records from the stored procedure KraCreateTradingAccAll in the GvAuthRecord grid and runs
 * a two-step flow: tick rows, move to a narrowed "Next" view, then "create", or generate a single
 * UCC from a popup. Page_Load reads one global setting. Its narration ("Manual" or "Auto") decides
 * which column is hidden, and its value is passed on as kycid. If the setting row is missing, only
 * the client callpage() script runs. Both callback handlers funnel into DataFetchandGridBind,
 * which reports results to client script through JSProperties flags. State that must outlive a
 * request is kept in the hdnstore hidden field and Session["stepid"].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;

public partial class KRA_KraCreateTradinAcc : System.Web.UI.Page
{
    AspxHelper oAspxHelper;
    GenericStoreProcedure oGenericStoreProcedure;
    GenericMethod oGenericMethod = new GenericMethod();
    DataSet Gridbind = new DataSet();
    /// <summary>
    /// Comma-separated kycmain_id values of ticked rows, built up during one callback; it stays
    /// null until the first id is appended, which is how an empty selection is detected.
    /// </summary>
    string SelectedIds;
    string globvalue;
    string globnumber;
    /// <summary>
    /// Ids that were chosen at the Next step but are no longer ticked at create; sent to the
    /// procedure as the output parameter.
    /// </summary>
    string DeSelectedIds;

    /// <summary>
    /// Trimmed default narration from the setting row, compared with "Manual" and "Auto"; Page_Load
    /// refills it on every request.
    /// </summary>
    public string P_globvalue
    {
        get { return globvalue; }
        set { globvalue = value; }
    }
    
    /// <summary>
    /// GlobalSettings_Value from the setting row, passed as kycid for the Next and create steps.
    /// </summary>
    public string P_globnumber
    {
        get { return globnumber; }
        set { globnumber = value; }
    }

    /// <summary>
    /// Kept in Session so the ids chosen at Next are still there when the later create callback
    /// compares against them.
    /// </summary>
    public string P_stepid
    {
        set { Session["stepid"] = value; }
        get { return (string)Session["stepid"]; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        oGenericMethod = new GenericMethod();
        // Both columns go through isnull, so a matching row yields empty strings rather than
        // DBNull.
        DataTable Dt = oGenericMethod.GetDataTable("Select ltrim(rtrim(isnull(GlobalSettings_DefaultNarration,''))),isnull(GlobalSettings_Value,'') from config_Globalsettings where GlobalSettings_SegmentID='998' and GlobalSettings_Name='GS_UCCPATTERN'");
        if (Dt.Rows.Count > 0)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "heightL", "<script>height();</script>");
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "pageload", "<script>PageLoad();</script>");
            P_globnumber = Dt.Rows[0][1].ToString();
            P_globvalue = Dt.Rows[0][0].ToString();
            // These flags are cleared on every request so a value from an earlier callback does
            // not reach the client again.
            GvAuthRecord.JSProperties["cpEmpty"] = "";
            GvAuthRecord.JSProperties["cpEmptyoth"] = "";
            CbpSuggestdocument.JSProperties["cpSystemucc"] = null;
            CbpSuggestdocument.JSProperties["cpGenerated"] = null;
            CbpSuggestdocument.JSProperties["cpTotalucc"] = null;
            // The grid is rebound on every load, postbacks and callbacks included; the callback
            // handlers then bind again with their own arguments.
            DataFetchandGridBind("NA", "S", "");
            if (!IsPostBack)
            {
                // The date range is defaulted only on the first load, so a range the user picked
                // survives postbacks.
                dtDate.Date = Convert.ToDateTime(Session["serverdate"].ToString());
                dtToDate.Date = Convert.ToDateTime(Session["serverdate"].ToString());
            }
            
        }
        else
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "callpage", "<script>callpage();</script>");
        }
    }

    private void DataFetchandGridBind(string id, string mode, string kycid)
    {
        GvAuthRecord.ClearSort();
        // hdnstore may hold "something~mode". When it contains a '~', the mode after it overrides
        // the argument, and the id and kycid come from Session and the setting instead; for
        // example "x~Next" gives mode "Next" with id = P_stepid.
        string[] storeval = hdnstore.Value.Split('~');
        if (storeval.Length > 1)
        {
            mode = hdnstore.Value.Split('~')[1];
            id = P_stepid;
            kycid = P_globnumber;
        }
        DataSet Gridbind = new DataSet();
        oAspxHelper = new AspxHelper();
        string[] dataname = new string[9];
        // Each parameter is one pipe-delimited string: name, database type, size, value and
        // direction.
        dataname[0] = "fromdate|" + GenericStoreProcedure.ParamDBType.SP_DT + "|20|" + dtDate.Value + "|" + GenericStoreProcedure.ParamType.SP_INPUT;
        dataname[1] = "todate|" + GenericStoreProcedure.ParamDBType.SP_DT + "|20|" + dtToDate.Value + "|" + GenericStoreProcedure.ParamType.SP_INPUT;
        dataname[2] = "ids|" + GenericStoreProcedure.ParamDBType.SP_VARCHAR + "|-1|" + id + "|" + GenericStoreProcedure.ParamType.SP_INPUT;
        dataname[3] = "mode|" + GenericStoreProcedure.ParamDBType.SP_VARCHAR + "|10|" + mode + "|" + GenericStoreProcedure.ParamType.SP_INPUT;
        // authorizefor is "deselect" only in create mode and empty otherwise; the output parameter
        // below follows the same rule.
        if (mode == "create")
        {
            dataname[4] = "authorizefor|" + GenericStoreProcedure.ParamDBType.SP_VARCHAR + "|10|" + "deselect" + "|" + GenericStoreProcedure.ParamType.SP_INPUT;
        }
        else
        {
            dataname[4] = "authorizefor|" + GenericStoreProcedure.ParamDBType.SP_VARCHAR + "|10|" + "" + "|" + GenericStoreProcedure.ParamType.SP_INPUT;
        }
        dataname[5] = "Userid|" + GenericStoreProcedure.ParamDBType.SP_VARCHAR + "|10|" + HttpContext.Current.Session["userid"].ToString() + "|" + GenericStoreProcedure.ParamType.SP_INPUT; 
        dataname[6] = "Company|" + GenericStoreProcedure.ParamDBType.SP_VARCHAR + "|-1|" + HttpContext.Current.Session["userCompanyHierarchy"].ToString() + "|" + GenericStoreProcedure.ParamType.SP_INPUT; 
        if (mode == "create")
        {
            dataname[7] = "output|" + GenericStoreProcedure.ParamDBType.SP_VARCHAR + "|-1|" + DeSelectedIds + "|" + GenericStoreProcedure.ParamType.SP_INPUT;
        }
        else
        {
            dataname[7] = "output|" + GenericStoreProcedure.ParamDBType.SP_VARCHAR + "|-1|" + "" + "|" + GenericStoreProcedure.ParamType.SP_INPUT;
        }
        dataname[8] = "kycid|" + GenericStoreProcedure.ParamDBType.SP_VARCHAR + "|10|" + kycid + "|" + GenericStoreProcedure.ParamType.SP_INPUT;
        oGenericStoreProcedure = new GenericStoreProcedure();
        Gridbind = oGenericStoreProcedure.Procedure_DataSet(dataname, "KraCreateTradingAccAll");

        // Binding happens only when the first table has at least one row; anything else falls
        // through to the empty-grid branch.
        if (Gridbind != null && Gridbind.Tables.Count > 0 && Gridbind.Tables[0].Rows.Count > 0)
        {
            // Mode "S" is the first-step listing, but when hdnstore is exactly "next" the user is
            // on the second step and the narrowed layout is used.
            if (mode == "S")
            {
                if(hdnstore.Value!= "next")
                {
                    // More than one column is treated as a grid result; a single column is read as
                    // a scalar answer.
                    if (Gridbind.Tables[0].Columns.Count > 1)
                    {
                        oAspxHelper.BindGrid(GvAuthRecord, Gridbind);
                        // Manual hides column 0 and Auto hides column 1; any other narration
                        // leaves both visible.
                        if (P_globvalue == "Manual")
                        {
                            if (GvAuthRecord.Columns[0].Visible)
                            {
                                GvAuthRecord.Columns[0].Visible = false;
                            }
                        }
                        if (P_globvalue == "Auto")
                        {
                            if (GvAuthRecord.Columns[1].Visible)
                            {
                                GvAuthRecord.Columns[1].Visible = false;
                            }
                        }
                        // The first-step layout turns columns 8 to 12 back on, so they reappear
                        // after the second-step layout has hidden them.
                        if (!GvAuthRecord.Columns[8].Visible)
                        {
                            GvAuthRecord.Columns[8].Visible = true;
                        }
                        if (!GvAuthRecord.Columns[9].Visible)
                        {
                            GvAuthRecord.Columns[9].Visible = true;
                        }
                        if (!GvAuthRecord.Columns[10].Visible)
                        {
                            GvAuthRecord.Columns[10].Visible = true;
                        }
                        if (!GvAuthRecord.Columns[11].Visible)
                        {
                            GvAuthRecord.Columns[11].Visible = true;
                        }
                        if (!GvAuthRecord.Columns[12].Visible)
                        {
                            GvAuthRecord.Columns[12].Visible = true;
                        }
                    }
                    else if (mode == "Systemucc")
                    {
                        CbpSuggestdocument.JSProperties["cpSystemucc"] = mode + '~' + Gridbind.Tables[0].Rows[0][0].ToString();
                    }
                }
                else
                {
                    if (Gridbind.Tables[0].Columns.Count > 1)
                    {
                        oAspxHelper.BindGrid(GvAuthRecord, Gridbind);
                        if (P_globvalue == "Manual")
                        {
                            if (GvAuthRecord.Columns[0].Visible)
                            {
                                GvAuthRecord.Columns[0].Visible = false;
                            }
                        }
                        if (P_globvalue == "Auto")
                        {
                            if (GvAuthRecord.Columns[1].Visible)
                            {
                                GvAuthRecord.Columns[1].Visible = false;
                            }
                        }
                        // Second-step layout: column 6 is captioned "UCC" and columns 8 to 12 are
                        // hidden.
                        GvAuthRecord.Columns[6].Caption = "UCC";
                        GvAuthRecord.Columns[8].Visible = false;
                        GvAuthRecord.Columns[9].Visible = false;
                        GvAuthRecord.Columns[10].Visible = false;
                        GvAuthRecord.Columns[11].Visible = false;
                        GvAuthRecord.Columns[12].Visible = false;
                        if (mode == "Generated")
                        {
                            CbpSuggestdocument.JSProperties["cpGenerated"] = "Succ" + "~" + "UCC Generated Successfully";
                        }
                    }
                    else if (mode == "Systemucc")
                    {
                        CbpSuggestdocument.JSProperties["cpSystemucc"] = mode + '~' + Gridbind.Tables[0].Rows[0][0].ToString();
                    } 
                }
            }
            else
            {
                // Every mode other than "S" (Next, create, Systemucc, Generated) uses the
                // second-step layout.
                if (Gridbind.Tables[0].Columns.Count > 1)
                {
                    oAspxHelper.BindGrid(GvAuthRecord, Gridbind);
                    if(P_globvalue == "Manual")
                    {
                        if (GvAuthRecord.Columns[0].Visible)
                        {
                           GvAuthRecord.Columns[0].Visible = false;
                        }
                    }
                    if(P_globvalue == "Auto")
                    {
                        if (GvAuthRecord.Columns[1].Visible)
                        {
                            GvAuthRecord.Columns[1].Visible = false;
                        }
                    }
                    GvAuthRecord.Columns[6].Caption = "UCC";
                    GvAuthRecord.Columns[8].Visible = false;
                    GvAuthRecord.Columns[9].Visible = false;
                    GvAuthRecord.Columns[10].Visible = false;
                    GvAuthRecord.Columns[11].Visible = false;
                    GvAuthRecord.Columns[12].Visible = false;
                    if (mode == "Generated")
                    {
                        CbpSuggestdocument.JSProperties["cpGenerated"] = "Succ" + "~" + "UCC Generated Successfully";
                    }
                }
                else if (mode == "Systemucc")
                {
                    // The first cell of the first row is sent to the client as "Systemucc~value".
                    CbpSuggestdocument.JSProperties["cpSystemucc"] = mode + '~' + Gridbind.Tables[0].Rows[0][0].ToString();
                }
            }
        }
        else
        {
            // With no rows the grid is bound empty, and the CmbRecordChoser choice picks which
            // flag is raised, so the client can react to "L" differently from the other choices.
            oAspxHelper.BindGrid(GvAuthRecord);
            if (Convert.ToString(CmbRecordChoser.SelectedItem.Value) == "L")
            {
                GvAuthRecord.JSProperties["cpEmpty"] = "nullvalue";
            }
            else
            {
                GvAuthRecord.JSProperties["cpEmptyoth"] = "nullvalue";
            }
        }
    }

    /// <summary>
    /// Parameters arrive as "command~..." and only the first token is read; the flags are reset
    /// first so only this callback's outcome is reported.
    /// </summary>
    protected void GvAuthRecord_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
    {
        GvAuthRecord.JSProperties["cpEmpty"] = "";
        GvAuthRecord.JSProperties["cpEmptyoth"] = "";
        GvAuthRecord.JSProperties["cpopenpopup"] = "";
        GvAuthRecord.JSProperties["cpmsgshow"] = null;
        int Count = 0;
        oAspxHelper = new AspxHelper();
        string[] Key = e.Parameters.Split('~');
        // "s" shows the filter row, while "All" below also clears the filter; both rebind either
        // the first-step listing or, when hdnstore is "next", the current selection.
        if (Key[0] == "s")
        {
            GvAuthRecord.Settings.ShowFilterRow = true;
            if (hdnstore.Value != "next")
            {
                DataFetchandGridBind("NA", "S", "");
            }
            else
            {
                // Rows are read by visible index, so only rows currently visible after filtering
                // and paging are considered.
                Count = GvAuthRecord.VisibleRowCount;
                for (int j = 0; j < Count; j++)
                {
                    if (GvAuthRecord.Selection.IsRowSelected(j))
                    {
                        SelectedIds = SelectedIds + GvAuthRecord.GetRowValues(j, new string[] { "kycmain_id" }) + ",";
                    }
                }
                // The trailing comma is cut off; for example, ticked ids 3 and 9 give "3,9," and
                // then "3,9". With nothing ticked the list is "0". Single quotes are then stripped
                // out.
                SelectedIds = (SelectedIds == null) ? "0" : SelectedIds.Substring(0, SelectedIds.LastIndexOf(','));
                SelectedIds = SelectedIds.Replace("'", "");
                DataFetchandGridBind(SelectedIds, "Next", P_globnumber);
            }
        }
        if (Key[0] == "All")
        {
            GvAuthRecord.FilterExpression = string.Empty;
            GvAuthRecord.Settings.ShowFilterRow = false;
            if (hdnstore.Value != "next")
            {
                DataFetchandGridBind("NA", "S", "");
            }
            else
            {
                Count = GvAuthRecord.VisibleRowCount;
                for (int j = 0; j < Count; j++)
                {
                    if (GvAuthRecord.Selection.IsRowSelected(j))
                    {
                        SelectedIds = SelectedIds + GvAuthRecord.GetRowValues(j, new string[] { "kycmain_id" }) + ",";
                    }
                }
                SelectedIds = (SelectedIds == null) ? "0" : SelectedIds.Substring(0, SelectedIds.LastIndexOf(','));
                SelectedIds = SelectedIds.Replace("'", "");
                DataFetchandGridBind(SelectedIds, "Next", P_globnumber);
            }
        }
        // Back, Show, U, A and L all request the first-step listing; hdnstore can still override
        // the mode inside DataFetchandGridBind.
        if (Key[0] == "back")
        {
            DataFetchandGridBind("NA", "S", "");
        }
        if (Key[0] == "Show" || Key[0] == "U" || Key[0] == "A" || Key[0] == "L")
        {
            DataFetchandGridBind("NA", "S", "");
        }
        if (Key[0] == "Next")
        {
            Count = GvAuthRecord.VisibleRowCount;
            for (int j = 0; j < Count; j++)
            {
                if (GvAuthRecord.Selection.IsRowSelected(j))
                {
                    SelectedIds = SelectedIds + GvAuthRecord.GetRowValues(j, new string[] { "kycmain_id" }) + ",";
                }
            }
            SelectedIds = (SelectedIds == null) ? "0" : SelectedIds.Substring(0, SelectedIds.LastIndexOf(','));
            SelectedIds = SelectedIds.Replace("'", "");
            // Only the Next command stores the selection in Session; create later compares the
            // ticked rows against this stored list.
            P_stepid = SelectedIds;
            DataFetchandGridBind(SelectedIds, "Next", P_globnumber);
        }
        // Ticked rows feed SelectedIds; the unticked list is recomputed below from the ids stored
        // at Next.
        if (Key[0] == "create")
        {
            Count = GvAuthRecord.VisibleRowCount;
            for (int j = 0; j < Count; j++)
            {
                if (GvAuthRecord.Selection.IsRowSelected(j))
                {
                    SelectedIds = SelectedIds + GvAuthRecord.GetRowValues(j, new string[] { "kycmain_id" }) + ",";
                }
                else
                {
                    DeSelectedIds = DeSelectedIds + GvAuthRecord.GetRowValues(j, new string[] { "kycmain_id" }) + ",";
                }
            }
            SelectedIds = (SelectedIds == null) ? "0" : SelectedIds.Substring(0, SelectedIds.LastIndexOf(','));
            SelectedIds = SelectedIds.Replace("'", "");
            string[] rememberedIds = P_stepid.Split(',');
            string[] stillSelectedIds = SelectedIds.Split(',');
            // Start from the remembered list between commas and cut out each id that is still
            // selected. For example, "3,7,9" with "3,9" still ticked becomes ",7," and then "7"
            // after the trims below.
            DeSelectedIds = "," + P_stepid + ",";
            for (int k = 0;k < stillSelectedIds.Length;k++)
            {
                for (int l = 0; l < rememberedIds.Length; l++)
                {
                    if(rememberedIds[l] == stillSelectedIds[k])
                    {
                       DeSelectedIds= DeSelectedIds.Replace("," + stillSelectedIds[k] + ",",",");
                    }
                }
            }
            // If every stored id is still ticked, ",3,9," shrinks to ",", and this trim makes it
            // empty; the start-of-string check then finds nothing to remove.
            if (DeSelectedIds.EndsWith(","))
            {
                DeSelectedIds = DeSelectedIds.Substring(0, DeSelectedIds.LastIndexOf(','));
            }
            if (DeSelectedIds.StartsWith(","))
            {
                DeSelectedIds = DeSelectedIds.Remove(0, 1);
            }
            // Passes the still-ticked ids with mode "create", so the procedure also receives
            // authorizefor "deselect" and the DeSelectedIds list.
            DataFetchandGridBind(SelectedIds, "create", P_globnumber);
        }
    }

    protected void GvAuthRecord_HtmlRowCreated(object sender, ASPxGridViewTableRowEventArgs e)
    {
        // Header, footer and other non-data rows are skipped, since they have no kycmain_id value.
        if (e.RowType != GridViewRowType.Data) return;
        int rowVisibleIndex = e.VisibleIndex; 
        var kycMainId = e.GetValue("kycmain_id").ToString();
        var tcode = e.GetValue("partner").ToString();
        // In Manual mode the first cell is styled as a link that opens the client popup for that
        // row's kycmain_id.
        if (P_globvalue == "Manual")
        {
            e.Row.Cells[0].Style.Add("color", "Blue");
            e.Row.Cells[0].Style.Add("cursor", "hand");
            e.Row.Cells[0].ToolTip = "Click Here To Generate UCC !";
            e.Row.Cells[0].Style.Add("text-decoration", "underline");
            e.Row.Cells[0].Attributes.Add("onclick", "javascript:openpopupgrid('" + kycMainId + "');");
        }
    }
    /// <summary>
    /// The parameter is "mode~kycid" and, for Generated, a third token; the three flags are cleared
    /// so only this call's result reaches the client.
    /// </summary>
    protected void CbpSuggestdocument_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        CbpSuggestdocument.JSProperties["cpSystemucc"] = null;
        CbpSuggestdocument.JSProperties["cpGenerated"] = null;
        CbpSuggestdocument.JSProperties["cpTotalucc"] = null;
        string mode = e.Parameter.Split('~')[0];
        string kycid = e.Parameter.Split('~')[1];
        string autouccbatch = "";
        if (mode == "Systemucc")
        {
            // Systemucc passes the kycid token as the ids argument; the result comes back through
            // cpSystemucc.
            DataFetchandGridBind(kycid, mode, "");
        }
        if(mode == "Generated")
        {
            // The third token is sent to the procedure in the kycid parameter slot.
            autouccbatch = e.Parameter.Split('~')[2];
            oGenericMethod = new GenericMethod();
            // Single quotes are doubled so the value stays inside the SQL string literal.
            string safekycid = kycid.Replace("'", "''");
            // SQL evaluates AND before OR, so the cnt_internalid=crg_cntid condition applies only
            // to the crg_tcode comparison, not to the cnt_ucc one.
            DataTable existingCodes = oGenericMethod.GetDataTable("tbl_master_contactExchange,tbl_master_contact", "top 1 cnt_ucc,crg_tcode", "cnt_ucc='" + safekycid + "' or crg_tcode='" + safekycid + "' and cnt_internalid=crg_cntid ");
            if(existingCodes.Rows.Count > 0)
            {
                // An existing match stops the callback before anything is generated, and the
                // message plus the requested code go back to the client.
                CbpSuggestdocument.JSProperties["cpGenerated"] = "This UCC has already used for others" + "~" + kycid;
                return;
            }
            DataFetchandGridBind(kycid, mode, autouccbatch);
        }
    }
}
