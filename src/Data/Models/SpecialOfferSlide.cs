/*
 * Child row of an offer in POSSDSpecialOfferSlides000; SODbContext ties SpecialOfferGUID to the
 * offer's SpecialOfferSlides collection, and the constructor assigns a fresh key.
 */
using System;
using Valvovo.PosSmartDeviceSpecialOffers.Enum;

namespace Valvovo.PosSmartDeviceSpecialOffers.Data.Models
{
    public class SpecialOfferSlide
    {
        public SpecialOfferSlide()
        {
            GUID = Guid.NewGuid();
        }
        public Guid GUID { get; set; }
        public Guid? SpecialOfferGUID { get; set; }
        public double? FromQty { get; set; }
        public double? ToQty { get; set; }
        public double? DiscountValue { get; set; }
        public SpecialOffer SpecialOffer { get; set; }
    }
}
