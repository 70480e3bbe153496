/*
 * Entity Framework repository for StationSpecialOffer rows; it adds no members, so all its data
 * access comes from BaseRepository over the given DbContext.
 */
namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    #region Usings
        using System.Data.Entity;
        using System.Data.SqlClient;
        using System.Windows;
        using Data.Models;
    #endregion

    public class StationsSpecialOffersRepository : BaseRepository<StationSpecialOffer>, IStationsSpecialOffersRepository
    {
        #region Ctor
        public StationsSpecialOffersRepository(DbContext context) : base(context)
        {
        }
        #endregion
    }
}
