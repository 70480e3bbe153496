using System;
using Valvovo.PosSmartDeviceSpecialOffers.Enum;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL.Record
{
    /// <summary>
    /// Pairs a discount type with its display name for the discount type list.
    /// </summary>
    public struct DiscountTypeRecord
    {
        public DiscountType Id { get; set; }
        public String Name { get; set; }
    }
}
