using System;
using System.Windows.Markup;
using Valvovo.Net.Localization;

namespace Valvovo.PosSmartDeviceSpecialOffers.View
{
    /// <summary>
    /// A fixed caption in XAML: {view:Loc Key} gives Localizer's string for the key.
    /// </summary>
    public class LocExtension : MarkupExtension
    {
        public LocExtension(string key)
        {
            Key = key;
        }

        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Localizer.GetString(Key);
        }
    }
}
