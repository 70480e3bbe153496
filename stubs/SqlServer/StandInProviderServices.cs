// Stand-in for SQL Server: EF6 provider services. SQL text and parameters come from System.Data.SQLite.EF6's
// provider services; the commands run on Mono.Data.Sqlite through StandInCommand.
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.SQLite.EF6;
using Mono.Data.Sqlite;

namespace Valvovo.SqlServerStandIn
{
    public class StandInProviderServices : DbProviderServices
    {
        public static readonly StandInProviderServices Instance = new StandInProviderServices();

        private static readonly DbProviderServices sqliteServices =
            (DbProviderServices)((IServiceProvider)SQLiteProviderFactory.Instance).GetService(typeof(DbProviderServices));

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // A fixed token whatever the connection, whereas SQL Server's EF6 provider services
            // derive the token from the server version the connection reports.
            return "ISO8601";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return sqliteServices.GetProviderManifest(manifestToken);
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            DbCommand generated = sqliteServices.CreateCommandDefinition(providerManifest, commandTree).CreateCommand();
            var prototype = new StandInCommand { CommandText = generated.CommandText };
            foreach (DbParameter parameter in generated.Parameters)
            {
                prototype.Parameters.Add(new SqliteParameter(parameter.ParameterName, parameter.DbType)
                {
                    Value = parameter.Value,
                    Direction = parameter.Direction,
                    IsNullable = parameter.IsNullable,
                    Size = parameter.Size
                });
            }
            return new CommandDefinition(prototype);
        }

        private class CommandDefinition : DbCommandDefinition
        {
            private readonly StandInCommand prototype;

            public CommandDefinition(StandInCommand prototype)
            {
                this.prototype = prototype;
            }

            public override DbCommand CreateCommand()
            {
                return (DbCommand)prototype.Clone();
            }
        }
    }
}
