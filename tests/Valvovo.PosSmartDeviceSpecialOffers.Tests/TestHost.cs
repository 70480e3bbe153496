using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using FileInfo = Valvovo.Net.App.FileInfo;
using Valvovo.SqlServerStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Valvovo.PosSmartDeviceSpecialOffers.Tests
{
    /// <summary>
    /// Does the host's part for the database tests (App.config registers the SQL Server stand-in and supplies
    /// the option ValvovoCfg_EPDate): a fresh SQLite database with the module's schema and
    /// the host's objects, its connection string in FileInfo.ConnectionString, and host rows on demand.
    /// </summary>
    internal static class TestHost
    {
        /// <summary>
        /// EF's model builder looks over every type of the module's assembly; Mono can lay out the detail view
        /// model only when its fields' type System.Windows.Visibility (WPF's PresentationCore, which Mono lacks)
        /// resolves. A dynamic assembly declares that enum and nothing else; no WPF code runs.
        /// </summary>
        static TestHost()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                if (!e.Name.StartsWith("PresentationCore,"))
                    return null;
                var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("PresentationCore"), AssemblyBuilderAccess.Run);
                assembly.DefineDynamicModule("PresentationCore").DefineEnum("System.Windows.Visibility", TypeAttributes.Public, typeof(byte)).CreateType();
                return assembly;
            };
        }

        public static void NewDatabase()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "offers-" + Guid.NewGuid().ToString("N") + ".sqlite");
            FileInfo.ConnectionString = "Data Source=" + path + ";BinaryGUID=False";
            Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SpecialOffersSchema.sql")));
            Execute(StandInDatabase.HostObjectsScript);
        }

        /// <summary>
        /// Runs SQL on the test database; the values are the parameters @p0, @p1, ...
        /// </summary>
        public static void Execute(string sql, params object[] values)
        {
            using (var context = new HostContext())
                context.Database.ExecuteSqlCommand(sql, values);
        }

        /// <summary>
        /// A context of the test assembly's own, so that EF reads its configuration from App.config.
        /// </summary>
        private class HostContext : DbContext
        {
            public HostContext() : base(FileInfo.ConnectionString)
            {
            }
        }

        public static int Count(string table)
        {
            using (var context = new HostContext())
                return context.Database.SqlQuery<int>("SELECT COUNT(*) FROM " + table).Single();
        }

        public static Guid AddGroup(string name, Guid? parent = null, byte kind = 0)
        {
            var guid = Guid.NewGuid();
            Execute("INSERT INTO vwGr (grGUID, grName, grParent, grKind) VALUES (@p0, @p1, @p2, @p3)", guid, name, (object)parent ?? DBNull.Value, kind);
            return guid;
        }

        public static Guid AddMaterial(string name, Guid? group = null, Guid? parent = null, bool hasSegments = false, string color = null, string origin = null)
        {
            var guid = Guid.NewGuid();
            Execute("INSERT INTO vwMt (mtGUID, mtName, mtCompositionName, mtGroup, mtParent, mtHasSegments, mtColor, mtOrigin, mtUnity, mtUnit2, mtUnit3) VALUES (@p0, @p1, @p1, @p2, @p3, @p4, @p5, @p6, 'piece', '', '')",
                guid, name, (object)group ?? DBNull.Value, (object)parent ?? DBNull.Value, hasSegments, (object)color ?? DBNull.Value, (object)origin ?? DBNull.Value);
            return guid;
        }

        public static Guid AddStation(string name)
        {
            var guid = Guid.NewGuid();
            Execute("INSERT INTO POSSDStation000 (GUID, Name, SalesmanGUID, bForceSalesman) VALUES (@p0, @p1, @p2, 0)", guid, name, Guid.Empty);
            return guid;
        }
    }
}
