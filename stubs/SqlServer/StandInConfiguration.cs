// Stand-in for SQL Server: registers the SQLite-backed provider with Entity Framework 6.
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.DependencyResolution;

namespace Valvovo.SqlServerStandIn
{
    /// <summary>
    /// Default connection factory, provider factory and provider services under one invariant name, and
    /// no database initializer for any context: the schema comes from the scripts.
    /// </summary>
    public class StandInConfiguration : DbConfiguration
    {
        public const string InvariantName = "Valvovo.SqlServerStandIn";

        public StandInConfiguration()
        {
            SetDefaultConnectionFactory(new StandInConnectionFactory());
            SetProviderFactory(InvariantName, StandInProviderFactory.Instance);
            SetProviderServices(InvariantName, StandInProviderServices.Instance);
            SetProviderFactoryResolver(new ProviderFactoryResolver());
            AddDependencyResolver(new NullInitializerResolver());
        }

        private class StandInConnectionFactory : IDbConnectionFactory
        {
            public System.Data.Common.DbConnection CreateConnection(string nameOrConnectionString)
            {
                return new StandInConnection { ConnectionString = nameOrConnectionString };
            }
        }

        /// <summary>
        /// The provider factory of a connection (EF's net40 build, which the tests run on under Mono, looks for it
        /// among the machine's registered providers otherwise).
        /// </summary>
        private class ProviderFactoryResolver : IDbProviderFactoryResolver
        {
            public System.Data.Common.DbProviderFactory ResolveProviderFactory(System.Data.Common.DbConnection connection)
            {
                return connection is StandInConnection ? StandInProviderFactory.Instance : System.Data.Common.DbProviderFactories.GetFactory(connection);
            }
        }

        private class NullInitializerResolver : IDbDependencyResolver
        {
            public object GetService(Type type, object key)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IDatabaseInitializer<>))
                    return Activator.CreateInstance(typeof(NullDatabaseInitializer<>).MakeGenericType(type.GetGenericArguments()));
                return null;
            }

            public System.Collections.Generic.IEnumerable<object> GetServices(Type type, object key)
            {
                var service = GetService(type, key);
                return service == null ? new object[0] : new[] { service };
            }
        }
    }
}
