// Stand-in for SQL Server's connection (SqlConnection): a DbConnection over an NpgsqlConnection.
using System.Data;
using System.Data.Common;
using Npgsql;

namespace SqlServerStandIn
{
    public sealed class StandInConnection : DbConnection
    {
        internal readonly NpgsqlConnection Inner;

        public StandInConnection() { Inner = new NpgsqlConnection(); }

        public override string ConnectionString
        {
            get { return Inner.ConnectionString; }
            set { Inner.ConnectionString = value; }
        }
        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return Inner.DataSource; } }
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State; } }

        public override void Open() { Inner.Open(); }
        public override void Close() { Inner.Close(); }
        public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // The transaction returned is Npgsql's, so its Connection is the inner
            // NpgsqlConnection rather than this StandInConnection, unlike SqlClient.
            return Inner.BeginTransaction(isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new StandInCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
