/*
 * Builds the unit list offered for an item row from two bound values: the item type in values[0]
 * and the item Guid in values[1]. Group items get a fixed list of localized units. Other items get
 * the unit names stored on the material that SpecialOffersDataService fetches. Each list starts
 * with the any-unit entry, Id 4; Ids 0 to 2 match the three unit slots, and Id 3 appears only for
 * groups. Converting back is not supported.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Data;
using Valvovo.PosSmartDeviceSpecialOffers.DAL.Record;
using Valvovo.PosSmartDeviceSpecialOffers.Enum;
using Valvovo.PosSmartDeviceSpecialOffers.Services;
using Valvovo.Net;
using Valvovo.Net.Localization;
namespace Valvovo.PosSmartDeviceSpecialOffers.Converter
{
    public class ItemGuidToItemsSourceConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int itemType = 0;
            // An item type that does not parse as an integer yields an empty list, so the target
            // shows no units.
            if (!int.TryParse(values[0].ToString(), out itemType))
            {
                return new List<IDNameRecord>();
            }
            // The 'as Guid?' cast yields null for anything that is not a boxed Guid, and
            // GetMaterialUnits treats null as no material chosen.
            Guid? itemGuid = values[1] as Guid?;
            if ((ItemType)itemType == ItemType.Group)
            {
                return GetGroupUnits();
            }
            else
            {
                return GetMaterialUnits(itemGuid);
            }

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private List<IDNameRecord> GetGroupUnits()
        {
            return new List<IDNameRecord>()
            {
            new IDNameRecord(){Id=4,Name=Localizer.GetString("AnyUnit")},
            new IDNameRecord(){Id=0,Name=Localizer.GetString("Unit1")},
            new IDNameRecord(){Id=1,Name=Localizer.GetString("Unit2")},
            new IDNameRecord(){Id=2,Name=Localizer.GetString("Unit3")},
            new IDNameRecord(){Id=3,Name=Localizer.GetString("DefUnit")}
            };
        }
        private List<IDNameRecord> GetMaterialUnits(Guid? matGuid)
        {
            SpecialOffersDataService dataService = new SpecialOffersDataService();
            // With no material chosen, only the any-unit entry is offered and the data service is
            // not queried.
            if (!matGuid.HasValue)
            {
                return new List<IDNameRecord>()
                {
                    new IDNameRecord(){Id=4,Name=Localizer.GetString("AnyUnit")},
                };
            }

            var material = dataService.GetMaterial(matGuid.Value);
            var result = new List<IDNameRecord>()
                  {
                      new IDNameRecord(){Id=4,Name=Localizer.GetString("AnyUnit")},
                  };
            // Empty unit names are skipped. For example, a material with only a first unit gives
            // two entries: Id 4 and Id 0.
            if (material.mtUnity != "")
            {
                result.Add(new IDNameRecord() { Id = 0, Name = material.mtUnity });
            }
            if (material.mtUnit2 != "")
            {
                result.Add(new IDNameRecord() { Id = 1, Name = material.mtUnit2 });
            }
            if (material.mtUnit3 != "")
            {
                result.Add(new IDNameRecord() { Id = 2, Name = material.mtUnit3 });
            }
            return result;
        }
    }
}
