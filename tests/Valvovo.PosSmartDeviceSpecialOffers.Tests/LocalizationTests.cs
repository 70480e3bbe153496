/*
 * Checks the English and Arabic string tables, both through reflection on the module's generated
 * designer classes and through Localizer. The first fact takes every static non-public string
 * property of both designers as the key set and requires each designer's ResourceManager to give a
 * non-empty string for each key. The second fills each format string with numbered markers under
 * en-US and ar-SA, then checks that the English text keeps the marks its callers replace. That
 * fact changes the thread's UI culture, which is per-thread state, and restores it in a finally
 * block.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using Valvovo.Net.Localization;
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using Xunit;

namespace Valvovo.PosSmartDeviceSpecialOffers.Tests
{
    /// <summary>
    /// The English and Arabic string tables behind Localizer.
    /// </summary>
    public class LocalizationTests
    {
        /// <summary>
        /// The designers are found by full type name in the assembly that holds SpecialOffer.
        /// Assembly.GetType gives null for a name it lacks, and that null would make the SelectMany
        /// below throw.
        /// </summary>
        private static readonly Assembly module = typeof(SpecialOffer).Assembly;
        private static readonly Type[] designers =
        {
            module.GetType("Valvovo.PosSmartDeviceSpecialOffers.Localization.PosSmartDeviceSpecialOffers_en"),
            module.GetType("Valvovo.PosSmartDeviceSpecialOffers.Localization.PosSmartDeviceSpecialOffers_ar")
        };

        [Fact]
        public void BothTablesHoldEveryKeyOfBothDesignerClasses()
        {
            // The keys are the union of both designers, so a key defined in only one table is
            // still demanded of the other.
            var keys = designers.SelectMany(d => d.GetProperties(BindingFlags.Static | BindingFlags.NonPublic))
                                .Where(p => p.PropertyType == typeof(string))
                                .Select(p => p.Name).Distinct().ToList();
            // Guards against the reflection finding no keys at all, which would let the loop below
            // pass with nothing checked.
            Assert.Contains("SODatePart2", keys);
            foreach (var designer in designers)
            {
                var resources = (ResourceManager)designer.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                // With the invariant culture each lookup reads the designer's own base resources,
                // not a satellite chosen by the thread's culture.
                Assert.DoesNotContain(keys, k => string.IsNullOrEmpty(resources.GetString(k, CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// The format strings with the count of arguments their callers pass.
        /// </summary>
        private static readonly Tuple<string, int>[] formats =
        {
            Tuple.Create("SOSXGDOverlapErr", 2), Tuple.Create("SOMaterialsOverlapErr", 2), Tuple.Create("SOPropertyNoMatsErr", 1),
            Tuple.Create("SOOfferGroupNote", 1), Tuple.Create("SOBundleExplanation", 1), Tuple.Create("SOBOGOExplanation", 3),
            Tuple.Create("SOBOSEExplanation", 3), Tuple.Create("SOSXGDExplanation_Fixed", 2), Tuple.Create("SOSXGDExplanation_Percentage", 2),
            Tuple.Create("SOSGPExplanation", 3), Tuple.Create("SODatePart2", 2)
        };

        /// <summary>
        /// The strings whose marks the code replaces.
        /// </summary>
        private static readonly Tuple<string, string[]>[] marked =
        {
            Tuple.Create("SODiscountExplanation", new[] { "###" }), Tuple.Create("SOMatPropCompatibiltyErr", new[] { "###", "***" }),
            Tuple.Create("SOGroupPropCompatibiltyErr", new[] { "###", "***" }), Tuple.Create("SOTimeExplanation", new[] { "### ", "$$$", "***" }),
            Tuple.Create("SOTimePart", new[] { "#1", "#2" })
        };

        [Fact]
        public void EnglishKeepsThePlaceholdersItsCallersFillAndArabicComesUnderAnArabicCulture()
        {
            var culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                foreach (var format in formats)
                {
                    // A count of 2 gives the markers "<0>" and "<1>", one for each argument the
                    // callers pass.
                    var values = Enumerable.Range(0, format.Item2).Select(i => "<" + i + ">").ToArray();
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                    string english = Localizer.GetString(format.Item1);
                    // string.Format throws a FormatException if the English text uses an index
                    // past the count, and the Contains check then requires every index to be used.
                    string filled = string.Format(english, values);
                    Assert.All(values, v => Assert.Contains(v, filled));

                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("ar-SA");
                    string arabic = Localizer.GetString(format.Item1);
                    // A different text shows that the Arabic culture really picked the Arabic
                    // table.
                    Assert.NotEqual(english, arabic);
                    // For Arabic the only check is that formatting does not throw; the markers
                    // need not all appear.
                    string.Format(arabic, values);
                }

                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                foreach (var strings in marked)
                    Assert.All(strings.Item2, m => Assert.Contains(m, Localizer.GetString(strings.Item1)));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }
    }
}
