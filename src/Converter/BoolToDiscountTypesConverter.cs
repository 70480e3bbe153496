/*
 * Maps a boolean binding value to a discount type and back: true means percentage discount, while
 * false or null means fixed discount.
 */
using System;
using System.Windows.Data;

namespace Valvovo.PosSmartDeviceSpecialOffers.Converter
{
    public class BoolToDiscountTypesConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                value = false;
            }
            // bool.Parse reads the text form of the value and accepts only "True" or "False" in
            // any case; any other text throws a FormatException.
            return bool.Parse(value.ToString()) ? Enum.DiscountType.PercentageDiscount : Enum.DiscountType.FixedDiscount;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (Enum.DiscountType)value == Enum.DiscountType.PercentageDiscount;
        }
    }
}
