/*
 * Runs the pages' SQL through the ADO.NET provider named by the appSetting DBProviderName, on the
 * connection string given to the constructor. Only provider-neutral System.Data.Common classes are
 * used. The other data-layer classes share the internal members for their queries and procedures.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;

public class DBEngine
{
    private string ConnectionString;

    public DBEngine(string connectionString)
    {
        ConnectionString = connectionString;
    }

    /// <summary>
    /// An engine on the appSetting DBConnectionDefault, for the classes that take no connection string.
    /// </summary>
    internal static DBEngine Default()
    {
        return new DBEngine(ConfigurationManager.AppSettings["DBConnectionDefault"]);
    }

    private static DbProviderFactory Factory
    {
        get { return DbProviderFactories.GetFactory(ConfigurationManager.AppSettings["DBProviderName"]); }
    }

    /// <summary>
    /// "select {columns} from {table} where {where}"; a null or blank where selects every row. The
    /// where text is the caller's own SQL and goes in as it is.
    /// </summary>
    public DataTable GetDataTable(string table, string columns, string where)
    {
        string sql = "select " + columns + " from " + table;
        if (!string.IsNullOrWhiteSpace(where))
        {
            sql += " where " + where;
        }
        return GetDataTable(sql);
    }

    /// <summary>
    /// The database's current date and time.
    /// </summary>
    public DateTime GetDate()
    {
        using (DbConnection con = Open())
        using (DbCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = "select getdate()";
            return Convert.ToDateTime(cmd.ExecuteScalar());
        }
    }

    /// <summary>
    /// The first result set of a whole SQL text (an empty table when it returns none).
    /// </summary>
    internal DataTable GetDataTable(string sql)
    {
        DataSet ds = Fill(sql, CommandType.Text, null);
        return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
    }

    /// <summary>
    /// The first result set of a SQL text whose values (such as the text a user typed) come as parameters.
    /// </summary>
    internal DataTable GetDataTable(string sql, IEnumerable<DbParameter> parameters)
    {
        DataSet ds = Fill(sql, CommandType.Text, parameters);
        return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
    }

    internal int ExecuteNonQuery(string sql)
    {
        using (DbConnection con = Open())
        using (DbCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = sql;
            return cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Runs a stored procedure; each result set becomes one table of the DataSet.
    /// </summary>
    internal DataSet RunProcedure(string procName, IEnumerable<DbParameter> parameters)
    {
        return Fill(procName, CommandType.StoredProcedure, parameters);
    }

    internal DbParameter NewParameter(string name, DbType type, int size, object value)
    {
        DbParameter p = Factory.CreateParameter();
        p.ParameterName = name;
        p.DbType = type;
        if (size > 0)
        {
            p.Size = size;
        }
        p.Direction = ParameterDirection.Input;
        p.Value = value ?? DBNull.Value;
        return p;
    }

    private DbConnection Open()
    {
        DbConnection con = Factory.CreateConnection();
        con.ConnectionString = ConnectionString;
        con.Open();
        return con;
    }

    private DataSet Fill(string text, CommandType type, IEnumerable<DbParameter> parameters)
    {
        DataSet ds = new DataSet();
        using (DbConnection con = Open())
        using (DbCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = text;
            cmd.CommandType = type;
            if (parameters != null)
            {
                foreach (DbParameter p in parameters)
                {
                    cmd.Parameters.Add(p);
                }
            }
            DbDataAdapter da = Factory.CreateDataAdapter();
            da.SelectCommand = cmd;
            da.Fill(ds);
        }
        return ds;
    }
}
