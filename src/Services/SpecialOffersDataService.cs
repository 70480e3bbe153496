/*
 * Wraps one unit of work and exposes special-offer CRUD plus lookups of groups, materials,
 * stations and names, most of which pass straight through to a repository on that unit of work.
 * Add, Update and Delete each save, then dispose the unit of work and put a fresh one in its
 * place. GetAll and GetAllWithStates also swap in a fresh one before reading, so their lists come
 * from a new instance. The Delete helpers for groups, stations, conditions and slides never call
 * Save; their removals are committed only by a later Save.
 */
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using Valvovo.PosSmartDeviceSpecialOffers.DAL;
using Valvovo.PosSmartDeviceSpecialOffers.DAL.Record;
using Valvovo.PosSmartDeviceSpecialOffers.Enum;
using Valvovo.PosSmartDeviceSpecialOffers.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace Valvovo.PosSmartDeviceSpecialOffers.Services
{
    public class SpecialOffersDataService : ISpecialOffersDataService
    {
        /// <summary>
        /// Replaced after every save and before GetAll and GetAllWithStates, so it is never null
        /// while the service is in use. Dispose leaves it disposed and does not replace it.
        /// </summary>
        private IUnitOfWork uow;

        public SpecialOffersDataService()
        {
            this.uow = new UnitOfWork();
        }

        #region SpecialOffers Region
        public bool Add(SpecialOffer entity)
        {
            // The number comes from the repository before the entity is added. It is an int? and
            // is assigned even when it is null.
            entity.Number = GetNewNumber();
            uow.SpecialOffersRepository.Add(entity);
            uow.Save();

            // After the save, the old unit of work is dropped and a new one takes its place. Later
            // calls then run against that new instance.
            uow.Dispose();
            uow = new UnitOfWork();
            
            return true;
        }

        public bool Update(SpecialOffer entity)
        {
            uow.SpecialOffersRepository.Update(entity);
            uow.Save();

            uow.Dispose();
            uow = new UnitOfWork();
            return true;
        }

        public bool Delete(SpecialOffer entity)
        {
            // The offer is reloaded with its children, so the loops below see every related row
            // even if the passed entity did not carry them.
            entity = this.Get(entity.GUID, true);
            // Each loop iterates a ToList copy, so the deletes do not change the collection being
            // enumerated. The children go first and the offer last. All of these removals are
            // committed by the single Save below.
            foreach (var cond in entity.SOMaterialConditions.ToList())
            {
                this.DeleteSOCondition(cond);
            }
            foreach (var g in entity.SpecialOfferGroups.ToList())
            {
                this.DeleteSpecialOfferGroup(g);
            }

            foreach (var station in entity.StationsSpecialOffers.ToList())
            {
                // This calls the same repository delete that DeleteSpecialOfferStation uses.
                this.uow.StationsSpecialOffersRepository.Delete(station);
            }

            foreach (var slide in entity.SpecialOfferSlides.ToList())
            {
                this.DeleteSpecialOfferSlide(slide);
            }
            
            uow.SpecialOffersRepository.Delete(entity);
            uow.Save();

            uow.Dispose();
            uow = new UnitOfWork();
            return true;
        }

        public SpecialOffer Get(Guid guid)
        {
            return uow.SpecialOffersRepository.Get(guid);
        }

        public SpecialOffer Get(Guid guid, bool withChilds)
        {
            // The repository is always asked for children, whatever withChilds holds. The guid
            // must match a stored offer; otherwise so is null and the Sort call throws.
            var so = uow.SpecialOffersRepository.Get(guid, true);
            // Slides are ordered by ascending FromQty. For example, slides with FromQty 10, 1 and
            // 5 come back as 1, 5, 10.
            so.SpecialOfferSlides.Sort(s => s.FromQty);
            return so;
        }

        public ObservableCollection<SpecialOffer> GetAll()
        {
            // A new unit of work is created before the read, so the list does not come from the
            // instance used by earlier calls.
            uow.Dispose();
            uow = new UnitOfWork();
            return uow.SpecialOffersRepository.GetAll();
        }

        public ObservableCollection<SpecialOffer> GetAllWithStates()
        {
            uow.Dispose();
            uow = new UnitOfWork();
            return uow.SpecialOffersRepository.GetAllWithStates();
        }

        public ObservableCollection<SpecialOffer> GetAll(string[] include)
        {
            throw new NotImplementedException();
        }

        public ObservableCollection<SpecialOffer> GetAll(System.Linq.Expressions.Expression<Func<SpecialOffer, bool>> predicate)
        {
            throw new NotImplementedException();
        }

        public ObservableCollection<GuidNameRecord> GetGroups()
        {
            return uow.GroupsRepository.GetAll_GuidName();
        }

        public ObservableCollection<GuidNameRecord> GetMaterials()
        {
            return uow.MaterialsRepository.GetAll_GuidName();
        }

        public ObservableCollection<GuidNameRecord> GetCompoundMaterials()
        {
            return uow.MaterialsRepository.GetCompound_GuidName();
        }

        public ObservableCollection<GuidNameRecord> GetCompoundSubMaterials(Guid compoundMatGuid)
        {
            // This makes the same repository call as GetSubItemsOfCompoundItem.
            return uow.MaterialsRepository.GetCompound_SubItem_GuidName(compoundMatGuid);
        }

        public ObservableCollection<GuidNameRecord> GetStations()
        {
            return uow.StationsRepository.GetAll_GuidName();
        }

        public void Dispose()
        {
            // This disposes the current unit of work without creating a new one, so the service
            // should not be used after this call.
            uow.Dispose();
        }

        public int? GetNewNumber()
        {
            return uow.SpecialOffersRepository.GetNewNumber();
        }

        /// <summary>
        /// This marks the group for deletion only. It becomes permanent at the next Save, such as
        /// the one in Delete.
        /// </summary>
        public void DeleteSpecialOfferGroup(SpecialOfferGroup sog)
        {
            uow.SpecialOfferGroupsRepository.Delete(sog);
        }
        
        public void DeleteSpecialOfferStation(StationSpecialOffer sso)
        {
            uow.StationsSpecialOffersRepository.Delete(sso);
        }
        
        public void DeleteSOCondition(SpecialOfferMaterialConditions somc)
        {
            uow.SOMaterialConditionsRepository.Delete(somc);
        }
        
        public bool CheckNewSpecialOfferName(string newSOName)
        {
            return uow.SpecialOffersRepository.CheckNewSpecialOfferName(newSOName);
        }

        public bool CheckNewSpecialOfferLatinName(string newSOLatinName)
        {
            return uow.SpecialOffersRepository.CheckNewSpecialOfferLatinName(newSOLatinName);
        }

        public bool CheckExistSpecialOfferName(System.Guid soGuid, string soName)
        {
            return uow.SpecialOffersRepository.CheckExistSpecialOfferName(soGuid, soName);
        }
        
        public bool CheckExistSpecialOfferLatinName(System.Guid soGuid, string soLatinName)
        {
            return uow.SpecialOffersRepository.CheckExistSpecialOfferLatinName(soGuid, soLatinName);
        }
        
        public Material GetMaterial(Guid matGuid)
        {
            return uow.MaterialsRepository.Get(matGuid);
        }
        
        public ObservableCollection<GuidNameRecord> GetSubItemsOfCompoundItem(Guid compoundMatGuid)
        {
            return uow.MaterialsRepository.GetCompound_SubItem_GuidName(compoundMatGuid);
        }

        public Nullable<Guid> GetMaterialGroupGuid(Guid matGuid)
        {
            // This reads mtGroup from the loaded material. An unknown matGuid makes Get return
            // nothing to read from, so this line throws.
            return uow.MaterialsRepository.Get(matGuid).mtGroup;
        }

        public Nullable<Guid> CheckRelatedToCollectiveGroup(Guid groupGuid)
        {
            return uow.GroupItemsRepository.CheckRelatedToCollectiveGroup(groupGuid);
        }

        public bool CheckGroupProperties(Guid groupGuid, ObservableCollection<SpecialOfferMaterialConditions> properties)
        {
            return uow.MaterialsRepository.CheckGroupProperty(groupGuid, properties);
        }

        public bool CheckMatProperties(Guid matGuid, ObservableCollection<SpecialOfferMaterialConditions> properties)
        {
            return uow.MaterialsRepository.CheckMatProperties(matGuid, properties);
        }

        public ObservableCollection<GuidNameRecord> GetGroupMats(Guid groupGuid)
        {
            return uow.MaterialsRepository.GetGroupMats(groupGuid);
        }

        public ObservableCollection<SpecialOffer> GetAll_NotExpiredOrStoped()
        {
            return uow.SpecialOffersRepository.GetAll_NotExpiredOrStoped();
        }

        public ObservableCollection<GuidNameRecord> GetMatsByProperties(ObservableCollection<SpecialOfferMaterialConditions> properties)
        {
            return uow.MaterialsRepository.GetMatsByProperties(properties);
        }
        public ObservableCollection<GuidNameRecord> GetMatsByProperty(SpecialOfferMaterialConditions property)
        {
            return uow.MaterialsRepository.GetMatsByProperty(property);
        }
        public ObservableCollection<GuidNameRecord> GetGroupParentsChilds(Guid groupGuid)
        {
            // Parents are added first and children after them, in one list. An entry that appears
            // in both lists is kept twice.
            ObservableCollection<GuidNameRecord> list = new ObservableCollection<GuidNameRecord>();
            list.AddRange(uow.GroupsRepository.GetGroupParents(groupGuid));
            list.AddRange(uow.GroupsRepository.GetGroupChilds(groupGuid));
            return list;
        }

        public bool CheckExistAvailableOfferQty(Guid soGuid, SpecialOfferType soType)
        {
            return uow.SpecialOffersRepository.CheckExistAvailableOfferQty(soGuid, soType);
        }

        public string GetSpecialOfferDefaultCurrency()
        {
            return uow.SpecialOffersRepository.GetSpecialOfferDefaultCurrency();
        }

        public void DeleteSpecialOfferSlide(SpecialOfferSlide slide)
        {
            // Like the other child deletes, this does not save. The slide is removed only when a
            // later Save runs.
            uow.SlidesRepository.Delete(slide);
        }
        #endregion
    }
}
