/*
 * Lists records for a date range and lets the current user authorize selected ones, with every
 * read and write going through the single stored procedure KraAuthentication. Page_Load fills both
 * date editors from the session server date on the first request, clears the client flags and
 * binds the main grid on every request. Each grid callback splits its parameter on '~' and calls
 * DataFetchandGridBind with a mode: "S" to list, "U" with comma-joined selected ids to update, or
 * "childgrid" with one id to fill the partner grid. Results reach the browser script through
 * JSProperties flags, and HtmlRowCreated styles each row according to who has already authorized
 * it.
 */
#region Using Directives
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Principal;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxCallbackPanel;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxCallback;
using System.Data.SqlClient;
using System.Net;
using System.Net.Mail;
#endregion

public partial class Kra_KraAuthentication : System.Web.UI.Page
{
    AspxHelper oAspxHelper;
    GenericStoreProcedure oGenericStoreProcedure;
    /// <summary>
    /// Built up only during the "Update" callback and null until a selected row is found, since a
    /// new page instance handles each request.
    /// </summary>
    string SelectedIds;
    #region Events

    protected void Page_Load(object sender, EventArgs e)
    {
        // Registered on every request, so height() and PageLoad() run after each full page load
        // and not only the first one.
        Page.ClientScript.RegisterStartupScript(this.GetType(), "heightL", "<script>height();</script>");
        Page.ClientScript.RegisterStartupScript(this.GetType(), "pageload", "<script>PageLoad();</script>");
        if (!IsPostBack)
        {
            // Needs Session["serverdate"] to be set; if it is missing, ToString throws before the
            // grid is ever bound.
            dtDate.Date = Convert.ToDateTime(Session["serverdate"].ToString());
            dtToDate.Date = Convert.ToDateTime(Session["serverdate"].ToString());
        }
        // Flags are reset before binding so the client only acts on the flags set during this
        // request.
        GvAuthRecord.JSProperties["cpEmpty"] = "";
        GvAuthRecord.JSProperties["cpEmptyoth"] = "";
        GvAuthRecord.JSProperties["cpopenpopup"] = "";
        gridpartner.JSProperties["cpopencontrol"] = null;
        GvAuthRecord.JSProperties["cpmsgshow"] = null;        
        // Binds on postbacks too, so the grid has rows when later callbacks read selection and row
        // values.
        DataFetchandGridBind("NA","S");
    }
    /// <summary>
    /// Calls the procedure with the date range, ids, mode, the combo choice, the user and the
    /// company hierarchy, and binds either the main grid or, for "childgrid", the partner grid. A
    /// result with no rows or no tables binds an empty grid and raises one of the two empty flags.
    /// </summary>
    void DataFetchandGridBind(string id, string mode)
    {
        DataSet ds = new DataSet();
        oAspxHelper = new AspxHelper();
        // Each entry reads name|type|size|value|kind, and values are appended as plain text. The
        // ids parameter uses size -1 so a long comma-joined list fits.
        string[] reqobj = { "fromdate|" + GenericStoreProcedure.ParamDBType.DATE + "|20|" + dtDate.Value + "|" + GenericStoreProcedure.ParamType.ARGUMENT, 
                            "todate|"   + GenericStoreProcedure.ParamDBType.DATE + "|20|" + dtToDate.Value + "|" + GenericStoreProcedure.ParamType.ARGUMENT,
                            "ids|"      + GenericStoreProcedure.ParamDBType.NVARCHAR + "|" + -1 + "|" + id + "|" + GenericStoreProcedure.ParamType.ARGUMENT, 
                            "mode|"     + GenericStoreProcedure.ParamDBType.NVARCHAR + "|10|" + mode + "|" + GenericStoreProcedure.ParamType.ARGUMENT,
                            "authorizefor|"     + GenericStoreProcedure.ParamDBType.NVARCHAR + "|1|" + CmbRecordChoser.SelectedItem.Value + "|" + GenericStoreProcedure.ParamType.ARGUMENT,
                            "Userid|"     + GenericStoreProcedure.ParamDBType.NVARCHAR + "|10|" + HttpContext.Current.Session["userid"].ToString() + "|" + GenericStoreProcedure.ParamType.ARGUMENT,
                            "Company|"     + GenericStoreProcedure.ParamDBType.NVARCHAR + "|500|" + HttpContext.Current.Session["userCompanyHierarchy"].ToString() + "|" + GenericStoreProcedure.ParamType.ARGUMENT
                            };
        
        oGenericStoreProcedure = new GenericStoreProcedure();
        ds = oGenericStoreProcedure.Procedure_DataSet(reqobj, "KraAuthentication");
       
        if (ds != null)
        {
            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0) // Check  If Table has Data
                {
                    if (mode == "childgrid")
                    {
                        oAspxHelper.BindGrid(gridpartner, ds);
                        gridpartner.JSProperties["cpopencontrol"] = "open";
                    }
                    else
                    {
                        // A table with exactly one column is treated as a message, such as an
                        // update result. Its first cell goes to cpmsgshow and is not bound to the
                        // grid.
                        if (ds.Tables[0].Columns.Count > 1)
                        {
                            oAspxHelper.BindGrid(GvAuthRecord, ds);
                        }
                        else
                        {
                            GvAuthRecord.JSProperties["cpmsgshow"] = ds.Tables[0].Rows[0][0].ToString();
                        }
                    }
                }
                else // Check If Table is Empty
                {

                    // Even in childgrid mode the empty flags are set on GvAuthRecord, because the
                    // client reads them there.
                    if (mode == "childgrid")
                    {
                        oAspxHelper.BindGrid(gridpartner);
                        gridpartner.JSProperties["cpopencontrol"] = "open";
                    }
                    else
                    {
                        oAspxHelper.BindGrid(GvAuthRecord);
                    }

                    // "L" raises cpEmpty and every other choice raises cpEmptyoth.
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
            else
            {
                // A DataSet with no tables is handled the same way as an empty first table.
                if (mode == "childgrid")
                {
                    oAspxHelper.BindGrid(gridpartner);
                    gridpartner.JSProperties["cpopencontrol"] = "open";
                }
                else
                {
                    oAspxHelper.BindGrid(GvAuthRecord);
                }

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
        else // If No Table found
        {

            // A null DataSet falls back to the same empty binding.
            if (mode == "childgrid")
            {
                oAspxHelper.BindGrid(gridpartner);
                gridpartner.JSProperties["cpopencontrol"] = "open";
            }
            else
            {
                oAspxHelper.BindGrid(GvAuthRecord);
            }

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
   
    protected void GvAuthRecord_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
    {
        GvAuthRecord.JSProperties["cpEmpty"] = "";
        GvAuthRecord.JSProperties["cpEmptyoth"] = "";
        GvAuthRecord.JSProperties["cpopenpopup"] = "";
        gridpartner.JSProperties["cpopencontrol"] = null;
        GvAuthRecord.JSProperties["cpmsgshow"] = null;
        oAspxHelper = new AspxHelper();
        // Only the first '~' field is read here; it chooses the action.
        string[] parts = e.Parameters.Split('~');
       
        string call_from = parts[0];
        if (call_from == "s")
        {
            // "s" turns on the filter row but keeps the current filter. "All" clears the filter
            // and hides the row.
            GvAuthRecord.Settings.ShowFilterRow = true;
            DataFetchandGridBind("NA", "S");
        }
        if (call_from == "All")
        {
            GvAuthRecord.FilterExpression = string.Empty;
            GvAuthRecord.Settings.ShowFilterRow = false;
            DataFetchandGridBind("NA", "S");
        }
        // These values only rebind with the current dates and combo choice, which arrive with the
        // callback.
        if (call_from == "Show" || call_from == "U" || call_from== "A" || call_from == "L")
        {
           DataFetchandGridBind("NA", "S");           
        }

        if (call_from == "Update")
        {
            // Walks the visible row indexes and collects kycmain_id from each selected row.
            int count = GvAuthRecord.VisibleRowCount;
            for (int i = 0; i < count; i++)
            {
                if (GvAuthRecord.Selection.IsRowSelected(i))
                {
                    SelectedIds = SelectedIds + GvAuthRecord.GetRowValues(i, new string[] { "kycmain_id" }) + ",";
                }

            }
            // Example: selected ids 5 and 9 build "5,9,", which is trimmed to "5,9". If nothing is
            // selected the value stays null and "0" is sent.
            SelectedIds = SelectedIds == null ? "0" : SelectedIds.Substring(0, SelectedIds.LastIndexOf(','));
            DataFetchandGridBind(SelectedIds,"U");          
        }
    }
    protected void GvAuthRecord_HtmlRowCreated(object sender, ASPxGridViewTableRowEventArgs e)
    {
        // Header, footer and other non-data rows have none of these fields, so they are skipped.
        if (e.RowType != GridViewRowType.Data) return;

        string kycmain_id = e.GetValue("kycmain_id").ToString();

        string User1 = e.GetValue("KYCMain_AuthUser1").ToString();
        string User2 = e.GetValue("KYCMain_AuthUser2").ToString();
        string User3 = e.GetValue("KYCMain_AuthUser3").ToString();

        string Pending = e.GetValue("Pending").ToString();
        string Status = e.GetValue("Status").ToString();
        string partner = e.GetValue("partner").ToString();
                
        // The first control in cell 0 is hidden when the current user matches any of the three
        // authorizing users, or when Pending is "0".
        if (HttpContext.Current.Session["userid"].ToString() == User1 || HttpContext.Current.Session["userid"].ToString() == User2 || HttpContext.Current.Session["userid"].ToString() == User3 || Pending == "0")
        {
            e.Row.Cells[0].Controls[0].Visible = false;
            e.Row.Cells[0].ToolTip = "You Can Authorize Only Once.";
            e.Row.Cells[0].Attributes.Add("Style", "background: url(../CentralData/images/Warning_16.png) no-repeat center center");            
        }

       
        // Cell 10 becomes a link that passes this row's kycmain_id to the client function
        // openpopupgrid.
        if (partner=="Yes")
        {
            e.Row.Cells[10].Style.Add("cursor", "hand");
            e.Row.Cells[10].ToolTip = "Click Here To View !";
            e.Row.Cells[10].Attributes.Add("onclick", "javascript:openpopupgrid('" + kycmain_id + "');");
            e.Row.Cells[10].Style.Add("color", "Blue");
            e.Row.Cells[10].Style.Add("text-decoration", "underline");
        }

        // Cell 7 turns red for "Pending" and green otherwise.
        if (Status == "Pending")
        {
            e.Row.Cells[7].Style.Add("color", "Red");
        }
        else
        {
            // Because this runs after the warning block, a completed row ends up showing the
            // success icon and its tooltip.
            e.Row.Cells[7].Style.Add("color", "Green");
            e.Row.Cells[0].Attributes.Add("Style", "background: url(../CentralData/images/success_16.png) no-repeat center center");
            e.Row.Cells[0].ToolTip = "Authorization Completed Successfully";
        }
    }

    protected void gridpartner_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
    {
        string[] parts = e.Parameters.Split('~');
        // The first '~' field is the id passed as ids; "childgrid" mode binds gridpartner and sets
        // cpopencontrol to "open".
        string entityid = parts[0];

        gridpartner.JSProperties["cpopencontrol"] = null;
        DataFetchandGridBind(entityid,"childgrid");
    }
    #endregion
}
