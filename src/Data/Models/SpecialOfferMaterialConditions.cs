/*
 * Model of a named condition on a special offer, joined to others by an operator that defaults to
 * "OR". The copy constructor copies the data fields and the same GUID, but not the SpecialOffer
 * navigation, and it marks the copy NewRecord. The parameterless constructor leaves RecordState at
 * the enum's default value.
 */
using Valvovo.PosSmartDeviceSpecialOffers.Enum;
using System;

namespace Valvovo.PosSmartDeviceSpecialOffers.Data.Models
{
    /// <summary>
    /// شروط خاصی که کالا برای در نظزگرفته میشود
    /// </summary>
    public class SpecialOfferMaterialConditions
    {
        public SpecialOfferMaterialConditions()
        {

            this.GUID = Guid.NewGuid();
            this.Operator = "OR";


        }

        public SpecialOfferMaterialConditions(SpecialOfferMaterialConditions obj)
        {
            // The copy keeps the source's key, so the copy and the source are the same row by
            // GUID.
            this.GUID = obj.GUID;
            this.Number = obj.Number;
            this.SpecialOfferGUID = obj.SpecialOfferGUID;
            this.Operator = obj.Operator;
            this.Name = obj.Name;
            this.DisplayName = obj.DisplayName;
            this.Value = obj.Value;
            this.IsOfferGroup = obj.IsOfferGroup;
            RecordState = RecordState.NewRecord;

        }
        public Guid GUID { set; get; }

        public int? Number { set; get; }

        public Guid? SpecialOfferGUID { set; get; }

        public string Operator { set; get; }

        public string Name { set; get; }

        public string DisplayName { set; get; }

        public string Value { set; get; }

        public bool? IsOfferGroup { set; get; }

        public SpecialOffer SpecialOffer { set; get; }

        //گروه سوابقی که جدید هست
        public RecordState RecordState { set; get; }
    }
}
