/*
 * Shows an element for every listed offer type except Discount. Discount, null, design mode and
 * any unlisted value all give Collapsed. Converting back is not supported.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using Valvovo.PosSmartDeviceSpecialOffers.Enum;

namespace Valvovo.PosSmartDeviceSpecialOffers.Converter
{
    public class SpecialOfferTypeToNotifyVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                return Visibility.Collapsed;

            if (value == null)
            {
                return Visibility.Collapsed;
            }

            // The value must be a boxed SpecialOfferType, or its underlying integral type, for
            // this unboxing cast to succeed.
            switch ((SpecialOfferType)value)
            {
                // Discount is the only listed type that keeps the element collapsed; the other six
                // cases all return Visible.
                case SpecialOfferType.Discount:
                    return Visibility.Collapsed;
                case SpecialOfferType.BOGO:
                    return Visibility.Visible;
                case SpecialOfferType.BOGSE:
                    return Visibility.Visible;
                case SpecialOfferType.Bundle:
                    return Visibility.Visible;
                case SpecialOfferType.SXGD:
                    return Visibility.Visible;
                case SpecialOfferType.SGP:
                    return Visibility.Visible;
                case SpecialOfferType.Slides:
                    return Visibility.Visible;
                // Values outside the enum members fall back to Collapsed, the same result as
                // Discount.
                default:
                    return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
