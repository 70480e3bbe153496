// Stand-in for SQL Server: the script that creates the host program's objects that the module reads.
using System.IO;

namespace Valvovo.SqlServerStandIn
{
    public static class StandInDatabase
    {
        /// <summary>
        /// HostObjects.sql: the host's views and tables that the module reads, as SQLite tables.
        /// </summary>
        public static string HostObjectsScript
        {
            get
            {
                using (var stream = typeof(StandInDatabase).Assembly.GetManifestResourceStream("Valvovo.SqlServerStandIn.HostObjects.sql"))
                using (var reader = new StreamReader(stream))
                    return reader.ReadToEnd();
            }
        }
    }
}
