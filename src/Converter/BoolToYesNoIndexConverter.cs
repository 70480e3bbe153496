using System;
using System.Windows.Data;

namespace Valvovo.PosSmartDeviceSpecialOffers.Converter
{
    /// <summary>
    /// Between a bool? flag and the index in a No / Yes list: No is index 0, Yes index 1.
    /// </summary>
    public class BoolToYesNoIndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value as bool? == true ? 1 : 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (int)value == 1;
        }
    }
}
