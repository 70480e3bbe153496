// Stand-in for the host program's framework: host options, read from the running program's settings.
using System.Configuration;

namespace Valvovo.Net.Data
{
    public static class ValvovoDb
    {
        /// <summary>
        /// The host option as text, from appSettings of the running program's .config; null when it is not set.
        /// </summary>
        public static string GetOption(string name)
        {
            return ConfigurationManager.AppSettings[name];
        }
    }
}
