/*
 * Adds GetNewNumber, which returns a nullable int, to the base SpecialOfferGroup repository.
 */
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    public interface ISpecialOfferGroupsRepository : IBaseRepository<SpecialOfferGroup>
    {
        int? GetNewNumber();
    }
}
