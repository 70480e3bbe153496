/*
 * Turns a SpecialOfferType value into its localized display name, using the enum member's name as
 * the resource key. Design mode, null and values outside the seven listed members give an empty
 * string. Converting back is not supported.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Data;
using Valvovo.PosSmartDeviceSpecialOffers.Enum;
using Valvovo.Net.Localization;

namespace Valvovo.PosSmartDeviceSpecialOffers.Converter
{
    public class SpecialOfferTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                return "";

            if (value == null)
            {
                return "";
            }

            // This cast is an unboxing conversion, so the bound value must be a boxed
            // SpecialOfferType or its underlying integral type; a string or another numeric type
            // throws InvalidCastException.
            switch ((SpecialOfferType)value)
            {
                case SpecialOfferType.Discount:
                    return Localizer.GetString("Discount");
                case SpecialOfferType.BOGO:
                    return Localizer.GetString("BOGO");
                case SpecialOfferType.BOGSE:
                    return Localizer.GetString("BOGSE");
                case SpecialOfferType.Bundle:
                    return Localizer.GetString("Bundle");
                case SpecialOfferType.SXGD:
                    return Localizer.GetString("SXGD");
                case SpecialOfferType.SGP:
                    return Localizer.GetString("SGP");
                case SpecialOfferType.Slides:
                    return Localizer.GetString("Slides");
                default:
                    // Any number that matches none of the listed members ends up here instead of
                    // throwing.
                    return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
