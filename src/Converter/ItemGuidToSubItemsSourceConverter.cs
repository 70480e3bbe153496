/*
 * Supplies the sub-material list for an item row, where values[0] holds the item type and
 * values[1] the item Guid. Only a compound item with a non-empty Guid leads to a lookup through
 * SpecialOffersDataService. Every early return gives a new empty ObservableCollection rather than
 * null. Converting back is not supported.
 */
using System;
using System.Windows.Data;
using Valvovo.PosSmartDeviceSpecialOffers.Services;
using Valvovo.PosSmartDeviceSpecialOffers.DAL.Record;
using Valvovo.PosSmartDeviceSpecialOffers.Enum;
using System.Collections.ObjectModel;

namespace Valvovo.PosSmartDeviceSpecialOffers.Converter
{
    public class ItemGuidToSubItemsSourceConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int itemType = 0;
            ObservableCollection<GuidNameRecord> result = new ObservableCollection<GuidNameRecord>();
            if (!int.TryParse(values[0].ToString(), out itemType))
            {
                return result;
            }

            Guid? itemGuid = values[1] as Guid?;
            // Only compound rows take sub-materials, those of the compound in values[1]; every
            // other item type gets an empty list.
            if (itemType != (int)ItemType.Compound)
            {
                return result;
            }

            return GetSubMaterials(itemGuid);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        private ObservableCollection<GuidNameRecord> GetSubMaterials(Guid? matGuid)
        {
            ObservableCollection<GuidNameRecord> result= new ObservableCollection<GuidNameRecord>();
            // Guid.Empty is treated the same as a missing Guid, so no data-service query is made
            // for it.
            if (!matGuid.HasValue || matGuid.Value == Guid.Empty)
            {
                return result;
            }

            SpecialOffersDataService dataService = new SpecialOffersDataService();
            
            // The collection returned by the data service replaces the empty one created above.
            result = dataService.GetCompoundSubMaterials(matGuid.Value);
            return result;
        }
    }
}
