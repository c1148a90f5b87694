/*
 * General database calls of the pages (queries, an update, a procedure with one packed argument),
 * the list queries of the selection and type-ahead boxes, and the reset of a page's session state.
 */
using System;
using System.Data;
using System.Reflection;
using System.Web;

public class GenericMethod
{
    public enum WhichCall { PreInitialization }

    private DBEngine oDBEngine = DBEngine.Default();

    /// <summary>
    /// The first result set of a whole SQL text.
    /// </summary>
    public DataTable GetDataTable(string sql)
    {
        return oDBEngine.GetDataTable(sql);
    }

    /// <summary>
    /// "select {columns} from {table} where {where}", as DBEngine.GetDataTable.
    /// </summary>
    public DataTable GetDataTable(string table, string columns, string where)
    {
        return oDBEngine.GetDataTable(table, columns, where);
    }

    /// <summary>
    /// "update {table} set {setColumns} where {where}"; returns the number of rows changed.
    /// </summary>
    public int Update_Table(string table, string setColumns, string where)
    {
        return oDBEngine.ExecuteNonQuery("update " + table + " set " + setColumns + " where " + where);
    }

    /// <summary>
    /// Runs the procedure with its whole argument text, such as "SPECIFICCOL~table~columns~values",
    /// as the one parameter @Parameters; the procedure splits it.
    /// </summary>
    public DataSet CallGeneric_StoreProcedure(string procName, string parameters)
    {
        return oDBEngine.RunProcedure(procName, new[] { oDBEngine.NewParameter("@Parameters", DbType.String, -1, parameters) });
    }

    #region List queries
    // A list query is packed "table where … $columns $order $group$count", with the typed text
    // standing as RequestLetter and single quotes escaped as \' so that the query can sit in a
    // single-quoted script argument. The first column is the text shown, the second the id.

    public string GetAllBranch()
    {
        return ListQuery("tbl_master_branch where (branch_description Like '%RequestLetter%' or branch_code Like '%RequestLetter%')",
            "distinct top 10 ltrim(rtrim(branch_description))+' ['+ltrim(rtrim(branch_code))+']' as BranchName,branch_id");
    }

    /// <summary>
    /// The branches of the user's hierarchy (a comma list of branch ids).
    /// </summary>
    public string GetALLBranch(string branchHierarchy)
    {
        return ListQuery("tbl_master_branch where branch_id in (" + branchHierarchy + ") and (branch_description Like '%RequestLetter%' or branch_code Like '%RequestLetter%')",
            "distinct top 10 ltrim(rtrim(branch_description))+' ['+ltrim(rtrim(branch_code))+']' as BranchName,branch_id");
    }

    public string GetAllGroups(string groupType)
    {
        return ListQuery("tbl_master_groupmaster where gpm_Type='" + groupType.Replace("'", "''") + "' and gpm_Description Like '%RequestLetter%'",
            "distinct top 10 ltrim(rtrim(gpm_Description)) as GroupName,gpm_id");
    }

    /// <summary>
    /// Contacts of one contact type; the id is "internalId-UCC", and the page keeps the part before '-'.
    /// </summary>
    public string GetAllContact(string contactType)
    {
        return ListQuery("tbl_master_contact where cnt_contactType='" + contactType.Replace("'", "''") + "' and (cnt_firstName Like '%RequestLetter%' or cnt_UCC Like '%RequestLetter%')",
            "distinct top 10 Ltrim(Rtrim(isnull(cnt_firstName,'')))+' '+Ltrim(Rtrim(isnull(cnt_middleName,'')))+' '+Ltrim(Rtrim(isnull(cnt_lastName,'')))+' ['+isnull(cnt_UCC,'')+']' as Name,cnt_internalId+'-'+isnull(cnt_UCC,'') as ClientID");
    }

    private static string ListQuery(string tableWhere, string columns)
    {
        string query = tableWhere + " $" + columns + " $" + "" + " $" + "" + "$" + "";
        return query.Replace("'", "\\'");
    }
    #endregion

    /// <summary>
    /// PreInitialization resets the current page's state named by the field list: each name
    /// (trimmed) that is a property of the page is set to its type's default, which stores that
    /// default in the session key behind the property; any other name is removed from the session.
    /// </summary>
    public void PageInitializer(WhichCall call, string[] fields)
    {
        HttpContext context = HttpContext.Current;
        object page = context.Handler;
        foreach (string field in fields)
        {
            string name = field.Trim();
            PropertyInfo property = page.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (property != null && property.CanWrite)
            {
                property.SetValue(page, property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null, null);
            }
            else
            {
                context.Session.Remove(name);
            }
        }
    }
}
