using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    /// <summary>
    /// Access to the quantity tiers of offers.
    /// </summary>
    public interface ISpecialOfferSlidesRepository : IBaseRepository<SpecialOfferSlide>
    {
    }
}
