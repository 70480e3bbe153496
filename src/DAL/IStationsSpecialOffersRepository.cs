using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    /// <summary>
    /// Access to the links between offers and stations.
    /// </summary>
    public interface IStationsSpecialOffersRepository : IBaseRepository<StationSpecialOffer>
    {
    }
}
