// Stands in for the larger program's sign-in page: a user of tbl_master_user signs in by login id
// (no password check), and the session keys that the KRA pages read are set from that user's rows.
// Its menu, the rows of tbl_trans_menu, records the menu a user opens (user_activity, on which the
// export page locks) and opens its page.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class SignIn_Login : Page
{
    protected TextBox txtLoginId;
    protected Button btnSignIn;
    protected Label lblMessage;
    protected Panel pnlSignIn;
    protected Panel pnlPages;
    protected Repeater rptMenu;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.QueryString["menu"] == null || Session["userid"] == null) return;
        DBEngine oDBEngine = new DBEngine(ConfigurationManager.AppSettings["DBConnectionDefault"]);
        DataTable menu = oDBEngine.GetDataTable("update tbl_master_user set user_activity = @menu where user_id = @user; select mnu_menuLink from tbl_trans_menu where mnu_id = @menu",
            new[] { oDBEngine.NewParameter("@menu", DbType.Int32, 0, Convert.ToInt32(Request.QueryString["menu"])), oDBEngine.NewParameter("@user", DbType.Int32, 0, Convert.ToInt32(Session["userid"])) });
        Response.Redirect("~" + menu.Rows[0][0]);
    }

    protected void btnSignIn_Click(object sender, EventArgs e)
    {
        DBEngine oDBEngine = new DBEngine(ConfigurationManager.AppSettings["DBConnectionDefault"]);
        DataTable user = oDBEngine.GetDataTable("select user_id, user_name, user_lastsegment, user_EntryProfileType from tbl_master_user where user_loginId = @login",
            new[] { oDBEngine.NewParameter("@login", DbType.String, 0, txtLoginId.Text.Trim()) });
        if (user.Rows.Count == 0)
        {
            lblMessage.Text = "No user with this login id.";
            return;
        }
        DataRow row = user.Rows[0];
        int userId = Convert.ToInt32(row["user_id"]);

        // The pages put userCompanyHierarchy inside "cmp_internalid in (...)", so it is a list of
        // quoted company ids; userbranchHierarchy goes into "branch_id in (...)" as a list of numbers.
        List<string> companies = new List<string>();
        foreach (DataRow r in oDBEngine.GetDataTable("select ucm_companyId from tbl_trans_userCompany where ucm_userId = @user", new[] { oDBEngine.NewParameter("@user", DbType.Int32, 0, userId) }).Rows)
        {
            companies.Add("'" + r[0].ToString().Replace("'", "''") + "'");
        }
        List<string> branches = new List<string>();
        foreach (DataRow r in oDBEngine.GetDataTable("select ubr_branchId from tbl_trans_userBranch where ubr_userId = @user", new[] { oDBEngine.NewParameter("@user", DbType.Int32, 0, userId) }).Rows)
        {
            branches.Add(Convert.ToInt32(r[0]).ToString());
        }

        Session["userid"] = userId.ToString();
        Session["serverdate"] = oDBEngine.GetDate();
        Session["userCompanyHierarchy"] = companies.Count > 0 ? string.Join(",", companies) : "''";
        Session["userbranchHierarchy"] = branches.Count > 0 ? string.Join(",", branches) : "0";
        Session["userlastsegment"] = row["user_lastsegment"].ToString();
        Session["EntryProfileType"] = row["user_EntryProfileType"].ToString();

        lblMessage.Text = "Signed in as " + Server.HtmlEncode(row["user_name"].ToString()) + ".";
        pnlSignIn.Visible = false;
        pnlPages.Visible = true;
        rptMenu.DataSource = oDBEngine.GetDataTable("select mnu_id, mnu_menuName from tbl_trans_menu order by mnu_id");
        rptMenu.DataBind();
    }
}
