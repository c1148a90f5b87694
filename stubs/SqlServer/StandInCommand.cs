// Stand-in for SQL Server's command (SqlCommand) over Npgsql. Text commands are rewritten from T-SQL
// (TSql.Rewrite). A CommandType.StoredProcedure command calls the PL/pgSQL function of that name (lower
// case) with named arguments p_<parameter name without @, lower case> => value, every value sent as text
// of unknown type so that the function casts it; inside a transaction, each refcursor the function returns
// is fetched as one result set (ExecuteReader -> NextResult, DbDataAdapter.Fill(DataSet) -> one table each).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    public sealed class StandInCommand : DbCommand
    {
        readonly NpgsqlCommand inner = new NpgsqlCommand();
        StandInConnection connection;
        DbTransaction transaction;

        public override string CommandText { get; set; }
        public override int CommandTimeout
        {
            get { return inner.CommandTimeout; }
            set { inner.CommandTimeout = value; }
        }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set { connection = (StandInConnection)value; }
        }
        protected override DbParameterCollection DbParameterCollection { get { return inner.Parameters; } }
        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set { transaction = value; }
        }

        protected override DbParameter CreateDbParameter() { return new StandInParameter(); }
        public override void Cancel() { inner.Cancel(); }
        /// <summary>
        /// Prepare does nothing here, whereas SqlClient's Prepare readies the command on the
        /// server.
        /// </summary>
        public override void Prepare() { }

        /// <summary>
        /// ExecuteNonQuery and ExecuteScalar send CommandText as rewritten text even when
        /// CommandType is StoredProcedure, while SqlClient would call the procedure.
        /// </summary>
        public override int ExecuteNonQuery() { return PrepareText().ExecuteNonQuery(); }
        public override object ExecuteScalar() { return PrepareText().ExecuteScalar(); }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            if (CommandType == CommandType.StoredProcedure)
            {
                DataTable[] tables = RunProcedure();
                // The procedure has already run to its end, so CloseConnection closes the
                // connection at once here, while SqlClient closes it only when the reader is
                // closed.
                if ((behavior & CommandBehavior.CloseConnection) != 0) connection.Close();
                return new DataTableReader(tables.Length > 0 ? tables : new[] { new DataTable() });
            }
            return PrepareText().ExecuteReader(behavior);
        }

        NpgsqlCommand PrepareText()
        {
            inner.CommandText = TSql.Rewrite(CommandText);
            inner.CommandType = CommandType.Text;
            inner.Connection = connection.Inner;
            inner.Transaction = transaction as NpgsqlTransaction;
            return inner;
        }

        /// <summary>Calls the procedure's function and returns its result sets.</summary>
        DataTable[] RunProcedure()
        {
            NpgsqlConnection conn = connection.Inner;
            List<DataTable> tables = new List<DataTable>();
            NpgsqlTransaction own = transaction == null ? conn.BeginTransaction() : null;
            try
            {
                using (NpgsqlCommand call = new NpgsqlCommand())
                {
                    call.Connection = conn;
                    call.CommandTimeout = inner.CommandTimeout;
                    StringBuilder args = new StringBuilder();
                    foreach (NpgsqlParameter p in inner.Parameters)
                    {
                        string name = "p" + call.Parameters.Count;
                        if (args.Length > 0) args.Append(", ");
                        args.Append("p_").Append(p.ParameterName.TrimStart('@').ToLowerInvariant()).Append(" => @").Append(name);
                        // Only each parameter's value is passed and its Direction is ignored, so
                        // output and return-value parameters are never filled in afterwards, as
                        // SqlClient does.
                        call.Parameters.Add(new NpgsqlParameter(name, NpgsqlDbType.Unknown) { Value = AsText(p.Value) });
                    }
                    call.CommandText = "select * from " + CommandText.Replace("[", "").Replace("]", "").Trim().ToLowerInvariant() + "(" + args + ")";

                    List<string> cursors = new List<string>();
                    using (NpgsqlDataReader r = call.ExecuteReader())
                    {
                        if (r.FieldCount > 0 && r.GetDataTypeName(0) == "refcursor")
                        {
                            while (r.Read())
                                if (!r.IsDBNull(0)) cursors.Add(r.GetString(0));
                        }
                        else
                            tables.Add(Load(r));
                    }
                    foreach (string cursor in cursors)
                    {
                        call.Parameters.Clear();
                        call.CommandText = "fetch all from \"" + cursor.Replace("\"", "\"\"") + "\"";
                        using (NpgsqlDataReader r = call.ExecuteReader())
                            tables.Add(Load(r));
                    }
                }
                if (own != null) own.Commit();
            }
            catch
            {
                if (own != null) own.Rollback();
                throw;
            }
            finally
            {
                if (own != null) own.Dispose();
            }
            return tables.ToArray();
        }

        static object AsText(object value)
        {
            if (value == null || value is DBNull) return DBNull.Value;
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            IFormattable f = value as IFormattable;
            return f != null ? f.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        static DataTable Load(NpgsqlDataReader r)
        {
            DataTable t = new DataTable();
            for (int i = 0; i < r.FieldCount; i++)
            {
                string name = r.GetName(i);
                for (int k = 1; t.Columns.Contains(name); k++) name = r.GetName(i) + k;
                t.Columns.Add(name, r.GetFieldType(i));
            }
            object[] values = new object[r.FieldCount];
            while (r.Read())
            {
                r.GetValues(values);
                t.Rows.Add(values);
            }
            return t;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
