/*
 * Entity for a row of POSSDSpecialOffer000 together with its child rows: station links, groups,
 * material conditions and slides. SODbContext makes each collection the inverse of a required
 * foreign key, SpecialOfferGUID, on the child. The constructor fills defaults for a fresh, unsaved
 * offer. State and RecordState are left out of the mapping, so they live only in memory and keep
 * whatever the constructor set.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;
using Valvovo.PosSmartDeviceSpecialOffers.Enum;
using Valvovo.Net.Data;

namespace Valvovo.PosSmartDeviceSpecialOffers.Data.Models
{
    public class SpecialOffer
    {
        /// <summary>
        /// Also runs when EF loads a row; mapped columns then overwrite these defaults.
        /// </summary>
        public SpecialOffer()
        {
            // Collections start empty rather than null, so callers and EF can add children
            // straight away.
            StationsSpecialOffers = new ObservableCollection<StationSpecialOffer>();
            SpecialOfferGroups = new ObservableCollection<SpecialOfferGroup>();
            SOMaterialConditions = new ObservableCollection<SpecialOfferMaterialConditions>();
            SpecialOfferSlides = new ObservableCollection<SpecialOfferSlide>();
            // The key is generated here, so a new offer has a unique GUID before it is ever saved.
            GUID = Guid.NewGuid();
            Name = "";
            LatinName = "";
            Type = (int)SpecialOfferType.Discount;
            Discount = 0;
            IsDiscountPercentage = true;
            MaxQty = 0;
            ExpireQty = 0;
            IsDateRange = true;
            IsTimeRange = false;
            StartDate = DateTime.Today;
            // DateTime.Parse throws if the option value is not a date the current culture can
            // read, and then no SpecialOffer can be created; this lookup runs on every
            // construction, loaded rows included.
            EndDate = DateTime.Parse(ValvovoDb.GetOption("ValvovoCfg_EPDate"));
            IsNotifyWhenclosetoOffer = false;
            IsCompoundWithOffers = false;
            IsAppliedOnValueMultiplies = false;
            IsTimeLinkedToDate = false;
            Saturday = false;
            Sunday = false;
            Monday = false;
            Tuesday = false;
            Wednesday = false;
            Thursday = false;
            Friday = false;
            State = (int)SpecialOfferState.Inactive;
            RecordState = RecordState.NewRecord;
            IsAppliedToAllStations = false;
            IsForcedToStop = false;
            OfferSpentAmount = 0;
        }
        public Guid GUID { get; set; }
        public int? Number { get; set; }
        public string Name { get; set; }
        public string LatinName { get; set; }
        public int? Type { get; set; }
        public double? Discount { get; set; }
        public bool? IsDiscountPercentage { get; set; }
        public int? State { get; set; }

        public double? MaxQty { get; set; }
        public double? ExpireQty { get; set; }

        public bool? IsNotifyWhenclosetoOffer { get; set; }
        public bool? IsCompoundWithOffers { get; set; }
        public bool? IsAppliedOnValueMultiplies { get; set; }
        
        #region Time
        public bool? IsDateRange { get; set; }
        public bool? IsTimeRange { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public bool? Saturday { get; set; }
        public bool? Sunday { get; set; }
        public bool? Monday { get; set; }
        public bool? Tuesday { get; set; }
        public bool? Wednesday { get; set; }
        public bool? Thursday { get; set; }
        public bool? Friday { get; set; }
        #endregion

        #region Quantity tab properties
        /// <summary>
        /// Non-nullable and not set by the constructor, so both start at 0.
        /// </summary>
        public double OfferQty { get; set; }
        public double GrantQty { get; set; }
        #endregion

        public bool? IsTimeLinkedToDate { get; set; }
        #region Properties of situations when a specific state is used
        public RecordState RecordState { get; set; }
        public ObservableCollection<StationSpecialOffer> StationsSpecialOffers { get; set; }
        public bool IsAppliedToAllStations { get; set; }
        public double OfferSpentAmount { get; set; }
        public bool IsForcedToStop { get; set; }
        public ObservableCollection<SpecialOfferGroup> SpecialOfferGroups { get; set; }
        public ObservableCollection<SpecialOfferMaterialConditions> SOMaterialConditions { get; set; }
        public ObservableCollection<SpecialOfferSlide> SpecialOfferSlides { get; set; }
       
        #endregion
    }
}
