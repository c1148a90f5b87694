/*
 * Serves a registration page's data bindings and its browser callbacks. Customer and form state
 * lives in Session properties, and the entry user and profile type live in ViewState. For a
 * callback, ASP.NET calls RaiseCallbackEvent first, which builds a reply string in the data field,
 * and then GetCallbackResult, which returns that reply. List requests go through CallUserList, and
 * selection requests are rebuilt into a prefixed id list. The binding helpers fill ASPxComboBox
 * controls from database tables.
 */
#region using directives

using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
using SecurityClass;
using System.Resources;
using System.Web.Services;

#endregion

public partial class KRA_Pages_RegistrationForm : System.Web.UI.Page, System.Web.UI.ICallbackEventHandler
{
    GenericStoreProcedure oGenericStoreProcedure = new GenericStoreProcedure();
    /// <summary>
    /// Holds the callback reply between RaiseCallbackEvent and GetCallbackResult within the same
    /// request.
    /// </summary>
    private String data;
    /// <summary>
    /// Scratch value that CallUserList sets for RaiseCallbackEvent to read.
    /// </summary>
    private String CombinedGroupByQuery;
    private String ExistingClientBind;
    private int PageSize;
    private int PageNumber;
    private String CmnUpdt;
    #region Public Property Declarations
    public int P_PageSize
    {
        get { return PageSize; }
        set { PageSize = value; }
    }
    public int P_PageNumber
    {
        get { return PageNumber; }
        set { PageNumber = value; }
    }
    public String P_CmnUpdt
    {
        get { return CmnUpdt; }
        set { CmnUpdt = value; } 
    }
    #endregion
    #region Session Declarations

    public String CompanyID
    {
        get { return (string)Session["P_CompanyID"]; }
        set { Session["P_CompanyID"] = value; }
    }
    public String ClntType
    {
        get { return (string)Session["P_ClntType"]; }
        set { Session["P_ClntType"] = value; }
    }
    public String EntryType
    {
        get { return (string)Session["P_EntryType"]; }
        set { Session["P_EntryType"] = value; }
    }
    public String Identitys
    {
        get { return (string)Session["P_Identitys"]; }
        set { Session["P_Identitys"] = value; }
    }
    public String Addresses
    {
        get { return (string)Session["P_Addresses"]; }
        set { Session["P_Addresses"] = value; }
    }
    public String OtherDetails
    {
        get { return (string)Session["P_OtherDetails"]; }
        set { Session["P_OtherDetails"] = value; }
    }
    public String AppliNo
    {
        get { return (string)Session["P_AppliNo"]; }
        set { Session["P_AppliNo"] = value; }
    }
    public String ClntUcc
    {
        get { return (string)Session["ClntUcc"]; }
        set { Session["ClntUcc"] = value; }
    }
    public String FormStatus
    {
        get { return (string)Session["P_FormStatus"]; }
        set { Session["P_FormStatus"] = value; }
    }
    public String KraXMLPath
    {
        get { return (string)Session["KRA_XMLPATH"]; }
        set { Session["KRA_XMLPATH"] = value; }
    }
    /// <summary>
    /// Casting to int means reading this before the session key is stored throws instead of
    /// returning zero.
    /// </summary>
    public int ExistingClientRowID
    {
        get { return (int)Session["ExistingClient_RowID"]; }
        set { Session["ExistingClient_RowID"] = value; }
    }
    /// <summary>
    /// Same unboxing rule as ExistingClientRowID: the key must be stored before it is read.
    /// </summary>
    public int UserMatch
    {
        get { return (int)Session["User_Match"]; }
        set { Session["User_Match"] = value; }
    }
    public String IdentityStatus
    {
        get { return (string)Session["Identity_Status"]; }
        set { Session["Identity_Status"] = value; }
    }
   
    #endregion

    #region ViewState
    public String _UserID
    {
        get { return (String)ViewState["_UserID"]; }
        set { ViewState["_UserID"] = value; }
    }
    public string _EntryProfileType
    {
        get { return (String)ViewState["_EntryProfileType"]; }
        set { ViewState["_EntryProfileType"] = value; }
    }
    #endregion

    #region For CallBack
    /// <summary>
    /// Picks the list query by the argument's form, and leaves an empty string when no form
    /// matches.
    /// </summary>
    private void CallUserList(String WhichCall)
    {
        CombinedGroupByQuery = string.Empty;
        if (WhichCall == "CallAjax-Branch")
        {
            CombinedGroupByQuery = oGenericMethod.GetAllBranch();
        }
        // Expects "CallAjax-Group~Type", and the text after the first '~' becomes the group type;
        // without a '~', indexing [1] throws.
        if (WhichCall.Contains("CallAjax-Group"))
        {
            String GrpType = WhichCall.Split('~')[1];
            CombinedGroupByQuery = oGenericMethod.GetAllGroups(GrpType);
        }
        // Only client contacts, selected with the "CL" code, are listed.
        if (WhichCall == "CallAjax-Client")
        {
            CombinedGroupByQuery = oGenericMethod.GetAllContact("CL");
        }
    }

    string ICallbackEventHandler.GetCallbackResult()
    {
        return data;
    }
    
    void ICallbackEventHandler.RaiseCallbackEvent(string eventArgument)
    {
        string rawEventArgument = eventArgument;

        // Group requests carry a type suffix, so they are matched with Contains rather than
        // equality.
        if (rawEventArgument == "CallAjax-Client" || rawEventArgument == "CallAjax-Branch" || rawEventArgument.Contains("CallAjax-Group"))
        {
            CallUserList(rawEventArgument);
            // Turns each backslash-escaped quote into a plain quote before the reply is prefixed
            // with "AjaxQuery!".
            CombinedGroupByQuery = CombinedGroupByQuery.Replace("\\'", "'");
            data = "AjaxQuery!" + CombinedGroupByQuery;
        }
        else
        {
            // Expects "Kind~id;text,id;text"; each comma-separated item is split on ';' and only
            // the part before it becomes the id.
            string[] splitData = rawEventArgument.Split('~');
            string[] parms = splitData[1].Split(',');
            string selectedIds = "";
            string WhichDisplay = "";
            for (int i = 0; i < parms.Length; i++)
            {
                // For Branch and Group the ids are joined as they are: "Branch~12;Main,15;North"
                // gives selectedIds "12,15" and a reply of "Branch!12,15".
                if (splitData[0] != "Client")
                {
                    string[] SingleParam = parms[i].Split(';');
                    if (selectedIds == "")
                    {
                        selectedIds = SingleParam[0];
                        WhichDisplay = SingleParam[0] + ";" + SingleParam[1];
                    }
                    else
                    {
                        selectedIds += "," + SingleParam[0];
                        WhichDisplay += "," + SingleParam[0] + ";" + SingleParam[1];
                    }
                }
                else
                {
                    // For Client the id is cut at the first '-' and quoted: "Client~C001-Ann;Ann"
                    // gives selectedIds "'C001'" and a reply of "Client!'C001'".
                    string[] SingleParam = parms[i].Split(';');
                    string[] SingleParamValue = SingleParam[0].Split('-');
                    if (selectedIds == "")
                    {
                        selectedIds = "'" + SingleParamValue[0] + "'";
                        WhichDisplay = "'" + SingleParamValue[0] + "';" + SingleParam[1];
                    }
                    else
                    {
                        selectedIds += ",'" + SingleParamValue[0] + "'";
                        WhichDisplay += (",'" + SingleParamValue[0] + "';" + SingleParam[1]);
                    }
                }
                
            }
            // Any prefix other than Branch, Group or Client leaves data unset.
            if (splitData[0] == "Branch")
            {
                data = "Branch!" + selectedIds;
            }
            else if (splitData[0] == "Group")
            {
                data = "Group!" + selectedIds;
            }
            else if (splitData[0] == "Client")
            {
                data = "Client!" + selectedIds;
            }
        }
    }
    #endregion

    #region Development Close

    #region Function
    /// <summary>
    /// Fills the combo from one table query, and with SelectYesOrNo exactly "Yes" it puts a
    /// "Select" item with value "0" first and selects it, overriding SelectedIndex.
    /// </summary>
    public void BindComboPageLoad(String TableName, String SelectedColumn, String WhereClause, ASPxComboBox ComboName, String ComboTextField, String ComboValueField, int SelectedIndex, String SelectYesOrNo)
    {
        DataTable dt = oDBEngine.GetDataTable(TableName, SelectedColumn, WhereClause);
        oAspxHelper.Bind_Combo(ComboName, dt, ComboTextField, ComboValueField, SelectedIndex);
        if (SelectYesOrNo == "Yes")
        {
            ComboName.Items.Insert(0, new ListEditItem("Select", "0"));
            ComboName.SelectedIndex = 0;
        }  
    }
    public void BindGroupType()
    {
        // Distinct keeps each group type once, however many groups share it.
        DataTable dt = oDBEngine.GetDataTable("tbl_master_groupmaster", "distinct gpm_Type", null);
        oAspxHelper.Bind_Combo(ddlgrouptype, dt, "gpm_Type", "gpm_Type", 0);
    }
    private void BindShowBranchHierarchy()
    {
        // Needs Session["userbranchHierarchy"] to be set, or ToString throws; the branch list for
        // that hierarchy is embedded in a single-quoted argument of the onkeyup handler, so each
        // keystroke passes it to CallAjax.
        TxtBranch.Attributes.Add("onkeyup", "CallAjax(this,'GenericAjaxList',event,'" + oGenericMethod.GetALLBranch(Session["userbranchHierarchy"].ToString()) + "')");
    }
    private void BindCity()
    {
        // One query is reused for all four city combos, so they list the same cities in the same
        // order.
        DataTable dt_City = oDBEngine.GetDataTable("tbl_master_city", "city_name,city_id", null);
        oAspxHelper.Bind_Combo(ComboCity, dt_City, "city_name", "city_id", 0);
        oAspxHelper.Bind_Combo(ComboCityP, dt_City, "city_name", "city_id", 0);
        oAspxHelper.Bind_Combo(ComboCHCity, dt_City, "city_name", "city_id", 0);
        oAspxHelper.Bind_Combo(cmbJDCity, dt_City, "city_name", "city_id", 0);
    }
    #endregion
    #endregion
}
