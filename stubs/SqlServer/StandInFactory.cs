// Stand-in for the SQL Server ADO.NET provider (System.Data.SqlClient) that the code was written for:
// a DbProviderFactory over PostgreSQL (Npgsql) whose command rewrites the few T-SQL forms the code sends
// and runs a stored procedure as the PostgreSQL function of that name (see StandInCommand).
using System.Data.Common;
using Npgsql;

namespace SqlServerStandIn
{
    public sealed class StandInFactory : DbProviderFactory
    {
        public static readonly StandInFactory Instance = new StandInFactory();

        private StandInFactory() { }

        public override DbConnection CreateConnection() { return new StandInConnection(); }
        public override DbParameter CreateParameter() { return new StandInParameter(); }
        public override DbDataAdapter CreateDataAdapter() { return new StandInDataAdapter(); }
    }

    /// <summary>A parameter: Npgsql's, so the command's parameter collection takes it as it is.</summary>
    public sealed class StandInParameter : NpgsqlParameter
    {
    }

    /// <summary>Fills DataSets/DataTables through StandInCommand (one table per result set).</summary>
    public sealed class StandInDataAdapter : DbDataAdapter
    {
    }
}
