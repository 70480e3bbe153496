/*
 * Model of one discounted entry of a special offer, pointing at a group, a material or a compound
 * sub-material. The reference setters and the ItemType setter keep the type and the references in
 * step, but the reference setters write the itemType field directly, so setting one reference
 * never clears the others. New instances get a fresh GUID, zero quantity, the Unit1 unit, the
 * AnyPrice price type and the NewRecord state.
 */
using Valvovo.PosSmartDeviceSpecialOffers.Enum;
using System;

namespace Valvovo.PosSmartDeviceSpecialOffers.Data.Models
{
    /// <summary>
    /// مواد و صنایفی که به تخفیف خورده اند
    /// </summary>
    public class SpecialOfferGroup : ICloneable
    {
        public SpecialOfferGroup()
        {
            this.GUID = Guid.NewGuid();
            this.Qty = 0;
            this.UnitType = (int)MaterialUnit.Unit1;
            this.PriceType = (int)MaterialPrice.AnyPrice;
            RecordState = RecordState.NewRecord;

        }
        public object Clone()
        {
            // The clone is shallow: it keeps the same GUID and RecordState, and it shares the
            // SpecialOffer reference with the source.
            return this.MemberwiseClone();
        }

        public Guid GUID { set; get; }

        public int? Number { set; get; }

        public Guid? SpecialOfferGUID { set; get; }

        private int itemType;
        /// <summary>
        /// Writing ItemType clears the references that do not belong to the new type. Group keeps
        /// only GroupGUID, Material keeps only MatGUID, and Compound keeps only
        /// SubMaterialGuid. Any other value clears nothing.
        /// </summary>
        public int ItemType
        {
            set
            {
                switch (value)
                {
                    case (int)Enum.ItemType.Group:
                        // SubMaterialGuid is cleared through its property, whose setter leaves the
                        // type alone when given null; the other two are cleared through their
                        // fields, so their setters cannot change the type again.
                        this.SubMaterialGuid = null;
                        this.matGUID = null;
                        break;
                    case (int)Enum.ItemType.Material:
                        this.SubMaterialGuid = null;
                        this.groupGUID = null;
                        break;
                    case (int)Enum.ItemType.Compound:
                        this.matGUID = null;
                        this.groupGUID = null;
                        break;

                }
                this.itemType = value;
            }
            get
            {
                return this.itemType;
            }
        }

        private Guid? groupGUID;
        public Guid? GroupGUID
        {
            get
            {
                return groupGUID;
            }
            set
            {
                // Setting null clears the group but keeps the current ItemType.
                if (value != null)
                {
                    this.itemType = (int)Enum.ItemType.Group;
                }
                groupGUID = value;
            }
        }

        private Guid? matGUID;
        public Guid? MatGUID
        {
            get
            {
                return matGUID;
            }
            set
            {
                // The order of setting matters. If SubMaterialGuid = X comes first, the type is
                // Compound, and then MatGUID = Y stores Y but the type stays Compound. If MatGUID
                // = Y comes first, the type is Material, and then SubMaterialGuid = X makes it
                // Compound. In both cases both references stay set.
                if (value != null && this.itemType != (int)Enum.ItemType.Compound)
                {
                    this.itemType = (int)Enum.ItemType.Material;
                }
                matGUID = value;
            }
        }

        public int? PriceType { set; get; }

        private int? unitType;
        public int? UnitType
        {
            get
            {
                return unitType;
            }

            set
            {
                // A null unit is stored as 0, so the getter never returns null.
                unitType = value == null ? 0 : value;
            }
        }

        public double? Qty { set; get; }


        public bool? IsOfferGroup { get; set; }

        //گروه سوابقی که جدید هست
        public RecordState RecordState { set; get; }



        private Guid? subMaterialGuid;
        public Guid? SubMaterialGuid
        {
            get
            {
                return subMaterialGuid;
            }
            set
            {
                // Guid.Empty is stored like any other value but does not switch the type to
                // Compound.
                if (value != null && value != Guid.Empty)
                {
                    this.itemType = (int)Enum.ItemType.Compound;
                }
                subMaterialGuid = value;
            }
        }

        public SpecialOffer SpecialOffer { set; get; }
    }
}
