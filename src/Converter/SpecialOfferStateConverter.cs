/*
 * Produces a localized status label from two states: the offer's own state in values[0] and the
 * station's state for that offer in values[1]. When the two match, the label names the state
 * itself (Inactive, Active, Expire). When they differ, it names the change toward the offer's
 * state (Deactivate, Activate, Ending). Design mode, null values, unparsable values and unknown
 * offer states all give an empty string.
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
    public class SpecialOfferStateConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The designer has no bound data, so an empty label is returned without calling the
            // localizer.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                return "";

            if (values[0] == null || values[1] == null)
            {
                return "";
            }
            int specialOfferState = 0;
            int stationSpecialOfferState = 0;

            if (!int.TryParse(values[0].ToString(), out specialOfferState) || !int.TryParse(values[1].ToString(), out stationSpecialOfferState))
            {
                return "";
            }

            switch ((SpecialOfferState)specialOfferState)
            {
                case SpecialOfferState.Inactive:

                    // For example, an Inactive offer with a station state of Active gives the
                    // Deactivate label.
                    return (stationSpecialOfferState == (int)SpecialOfferState.Inactive) ? Localizer.GetString("Inactive") : Localizer.GetString("Deactivate");
                case SpecialOfferState.Active:

                    return (stationSpecialOfferState == (int)SpecialOfferState.Active) ? Localizer.GetString("Active") : Localizer.GetString("Activate");
                case SpecialOfferState.Expire:
                    return (stationSpecialOfferState == (int)SpecialOfferState.Expire) ? Localizer.GetString("Expire") : Localizer.GetString("Ending");
                default:
                    return "";
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
