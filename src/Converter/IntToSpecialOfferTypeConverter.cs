using System;
using System.Windows.Data;
using Valvovo.PosSmartDeviceSpecialOffers.Enum;

namespace Valvovo.PosSmartDeviceSpecialOffers.Converter
{
    /// <summary>
    /// Between the offer's stored type (an int?) and the SpecialOfferType ids of the type list.
    /// </summary>
    public class IntToSpecialOfferTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value == null ? null : (object)(SpecialOfferType)(int)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A deselected type (Ctrl+click) leaves the offer's type as it was.
            return value == null ? Binding.DoNothing : (object)(int)(SpecialOfferType)value;
        }
    }
}
