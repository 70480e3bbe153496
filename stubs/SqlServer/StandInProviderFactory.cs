// Stand-in for SQL Server: the ADO.NET provider factory of the SQLite-backed connection.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace Valvovo.SqlServerStandIn
{
    public class StandInProviderFactory : DbProviderFactory
    {
        public static readonly StandInProviderFactory Instance = new StandInProviderFactory();

        public override DbConnection CreateConnection()
        {
            return new StandInConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new StandInCommand();
        }

        /// <summary>
        /// Gives a SqliteParameter where SqlClientFactory gives a SqlParameter.
        /// </summary>
        public override DbParameter CreateParameter()
        {
            return new SqliteParameter();
        }
    }
}
