// Stand-in for the host program's framework: strings of the loaded modules' tables in the UI language.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Resources;

namespace Valvovo.Net.Localization
{
    public static class Localizer
    {
        private static readonly ConcurrentDictionary<string, ResourceManager> tables = new ConcurrentDictionary<string, ResourceManager>();

        /// <summary>
        /// The string for the key from the loaded modules' tables of the current UI language (Arabic for "ar",
        /// English otherwise); the key itself when no table has it.
        /// </summary>
        public static string GetString(string key)
        {
            string suffix = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ar" ? "-ar.resources" : "-en.resources";
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                foreach (var name in assembly.GetManifestResourceNames().Where(n => n.EndsWith(suffix, StringComparison.Ordinal)))
                {
                    var table = tables.GetOrAdd(assembly.FullName + "/" + name, n => new ResourceManager(name.Substring(0, name.Length - ".resources".Length), assembly));
                    string value = table.GetString(key, CultureInfo.InvariantCulture);
                    if (value != null)
                        return value;
                }
            }
            return key;
        }
    }
}
