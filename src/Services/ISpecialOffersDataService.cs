/*
 * Extends the generic SpecialOffer service with methods that draw on several repository areas. It
 * adds deletes for child records (groups, stations, conditions and slides), and GuidNameRecord
 * lookups for groups, materials, stations, compound sub-items and the members of a group. It also
 * adds boolean checks on names, properties and available offer quantity. Many of these methods
 * share their names and parameters with repository methods, such as GetNewNumber, the name checks
 * and GetMatsByProperties.
 */
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using Valvovo.PosSmartDeviceSpecialOffers.DAL.Record;
using System;
using System.Collections.ObjectModel;
using Valvovo.PosSmartDeviceSpecialOffers.Enum;

namespace Valvovo.PosSmartDeviceSpecialOffers.Services
{
    public interface ISpecialOffersDataService:IBaseDataService<SpecialOffer>,IDisposable
    {
        System.Collections.ObjectModel.ObservableCollection<SpecialOffer> GetAllWithStates();

        SpecialOffer Get(Guid guid, bool withChilds);
        ObservableCollection<GuidNameRecord> GetGroups();

        /// <summary>
        /// Unlike the base Add, Delete and Update, which return bool, the child-record deletes here
        /// return void.
        /// </summary>
        void DeleteSpecialOfferGroup(SpecialOfferGroup sog);

        void DeleteSpecialOfferStation(StationSpecialOffer sso);

        void DeleteSOCondition(SpecialOfferMaterialConditions somc);

        ObservableCollection<GuidNameRecord> GetMaterials();

        ObservableCollection<GuidNameRecord> GetStations();
        int? GetNewNumber();
        bool CheckNewSpecialOfferName(string newSOName);
        bool CheckExistSpecialOfferName(Guid soGuid,string soName);
        bool CheckNewSpecialOfferLatinName(string newSOLatinName);
        bool CheckExistSpecialOfferLatinName(Guid soGuid, string soLatinName);
        ObservableCollection<GuidNameRecord> GetCompoundSubMaterials(System.Guid compoundMatGuid);
        /// <summary>
        /// Returns a full Material entity, unlike the other material lookups here, which return
        /// GuidNameRecord lists.
        /// </summary>
        Data.Models.Material GetMaterial(Guid matGuid);
        Guid? GetMaterialGroupGuid(Guid matGuid);
        ObservableCollection<GuidNameRecord> GetGroupMats(Guid groupGuid);
        Guid? CheckRelatedToCollectiveGroup(Guid groupGuid);
        bool CheckMatProperties(Guid matGuid, ObservableCollection<SpecialOfferMaterialConditions> properties);
        /// <summary>
        /// This method is named in the plural here, while the materials repository declares
        /// CheckGroupProperty with the same parameters.
        /// </summary>
        bool CheckGroupProperties(Guid groupGuid, ObservableCollection<SpecialOfferMaterialConditions> properties);
        ObservableCollection<SpecialOffer> GetAll_NotExpiredOrStoped();
        ObservableCollection<GuidNameRecord> GetMatsByProperties(ObservableCollection<SpecialOfferMaterialConditions> properties);
        ObservableCollection<GuidNameRecord> GetMatsByProperty(SpecialOfferMaterialConditions property);
        ObservableCollection<GuidNameRecord> GetGroupParentsChilds(Guid groupGuid);

        bool CheckExistAvailableOfferQty(Guid soGuid, SpecialOfferType soType);

        string GetSpecialOfferDefaultCurrency();

        void DeleteSpecialOfferSlide(SpecialOfferSlide slide);
    }
}
