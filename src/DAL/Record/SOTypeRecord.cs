using System;
using Valvovo.PosSmartDeviceSpecialOffers.Enum;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL.Record
{
    /// <summary>
    /// Pairs an offer type with its display name for the type list.
    /// </summary>
    public struct SOTypeRecord
    {
        public SpecialOfferType TypeId { get; set; }
        public String TypeName { get; set; }
    }
}
