/*
 * Answers the pages' type-ahead lists (the client's CallAjax(this,'GenericAjaxList',event,query)): the
 * posted query is packed "table where … $columns $order $group$count", with the typed text standing as
 * '%RequestLetter%'. The typed text goes in as a parameter; the matches come back one a line, their
 * columns separated by tabs (the first is shown, the second goes to the field's _hidden companion).
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Web;
using System.Web.SessionState;

public class GenericAjaxList : IHttpHandler, IReadOnlySessionState
{
    public bool IsReusable { get { return false; } }

    public void ProcessRequest(HttpContext context)
    {
        context.Response.ContentType = "text/plain";
        // The query is SQL from the pages: only a signed-in user's page may have it run.
        if (context.Session == null || context.Session["userid"] == null)
        {
            context.Response.StatusCode = 403;
            return;
        }
        string[] parts = (context.Request.Form["query"] ?? "").Split('$');
        string letter = context.Request.Form["letter"] ?? "";
        if (parts.Length < 2 || parts[0].Trim() == "" || letter.Trim() == "")
        {
            return;
        }
        // The callers' order, group and count parts are empty.
        DBEngine oDBEngine = DBEngine.Default();
        string sql = "select " + parts[1].Trim() + " from " + parts[0].Trim().Replace("'%RequestLetter%'", "@letter");
        DbParameter p = oDBEngine.NewParameter("@letter", DbType.String, 0, "%" + letter.Trim() + "%");
        DataTable dt = oDBEngine.GetDataTable(sql, new[] { p });
        foreach (DataRow r in dt.Rows)
        {
            context.Response.Write(string.Join("\t", r.ItemArray.Select(v => Convert.ToString(v).Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' '))) + "\n");
        }
    }
}
