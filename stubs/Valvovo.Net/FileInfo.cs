// Stand-in for the host program's framework: the host's open database, as the host sets it.
namespace Valvovo.Net.App
{
    public static class FileInfo
    {
        /// <summary>
        /// The connection string of the host's open database; the host sets it before the module runs.
        /// </summary>
        public static string ConnectionString { get; set; }
    }
}
