/*
 * Decides whether an element tied to an offer state (values[0]) and a station state (values[1]) is
 * shown. Design mode and invalid input give Hidden, which keeps the element's layout space. A
 * valid pair that fails the rule for its offer state gives Collapsed, which removes that space.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using Valvovo.PosSmartDeviceSpecialOffers.Enum;

namespace Valvovo.PosSmartDeviceSpecialOffers.Converter
{
    public class SpecialOfferStateToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                return Visibility.Hidden;

            if (values[0] == null || values[1] == null)
            {
                return Visibility.Hidden;
            }
            int specialOfferState = 0;
            int stationSpecialOfferState = 0;

            if (!int.TryParse(values[0].ToString(), out specialOfferState) || !int.TryParse(values[1].ToString(), out stationSpecialOfferState))
            {
                return Visibility.Hidden;
            }

            switch ((SpecialOfferState)specialOfferState)
            {
                case SpecialOfferState.Inactive:

                    // An Inactive offer is visible only when the station is also Inactive.
                    return (stationSpecialOfferState == (int)SpecialOfferState.Inactive) ? Visibility.Visible : Visibility.Collapsed;
                case SpecialOfferState.Active:

                    // An Active offer is visible when the station is Inactive or Active; for
                    // example, a station in Expire gives Collapsed.
                    return (stationSpecialOfferState == (int)SpecialOfferState.Inactive || stationSpecialOfferState == (int)SpecialOfferState.Active) ? Visibility.Visible : Visibility.Collapsed;
                case SpecialOfferState.Expire:
                    // An Expire offer is visible when the station is Active or Expire, so a
                    // station still Inactive collapses the element.
                    return (stationSpecialOfferState == (int)SpecialOfferState.Active || stationSpecialOfferState == (int)SpecialOfferState.Expire) ? Visibility.Visible : Visibility.Collapsed;
                default:
                    return Visibility.Hidden;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
