using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    /// <summary>
    /// Access to the property conditions of offers.
    /// </summary>
    public interface ISOMaterialConditionsRepository : IBaseRepository<SpecialOfferMaterialConditions>
    {
    }
}
