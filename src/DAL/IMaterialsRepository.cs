/*
 * Extends the Material repository with lookups that return GuidNameRecord collections: all
 * materials, the materials of a group, compound items and the sub-items of one compound, and
 * materials filtered by one condition or by several. Two boolean methods test a material Guid or a
 * group Guid against a collection of SpecialOfferMaterialConditions. Every lookup here returns
 * GuidNameRecord items; only the inherited base methods return full Material entities.
 */
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using Valvovo.PosSmartDeviceSpecialOffers.DAL.Record;
using System.Collections.ObjectModel;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    public interface IMaterialsRepository : IBaseRepository<Material>
    {
        ObservableCollection<GuidNameRecord> GetAll_GuidName();
        bool CheckMatProperties( System.Guid matGuid, ObservableCollection<SpecialOfferMaterialConditions> properties);
        bool CheckGroupProperty(System.Guid groupGuid, ObservableCollection<SpecialOfferMaterialConditions> properties);
        ObservableCollection<GuidNameRecord> GetGroupMats(System.Guid groupGuid);
        ObservableCollection<GuidNameRecord> GetCompound_GuidName();
        ObservableCollection<GuidNameRecord> GetCompound_SubItem_GuidName(System.Guid compoundMatGuid);
        ObservableCollection<GuidNameRecord> GetMatsByProperties(ObservableCollection<SpecialOfferMaterialConditions> properties);
        ObservableCollection<GuidNameRecord> GetMatsByProperty(SpecialOfferMaterialConditions property);

    }
}
