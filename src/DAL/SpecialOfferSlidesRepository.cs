/*
 * Entity Framework repository for SpecialOfferSlide rows; it adds no members, so all its data
 * access comes from BaseRepository over the DbContext passed in.
 */
namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    #region Usings
        using System.Data.Entity;
        using System.Data.SqlClient;
        using System.Windows;
        using Data.Models;
    #endregion

    public class SpecialOfferSlidesRepository : BaseRepository<SpecialOfferSlide>, ISpecialOfferSlidesRepository
    {
        #region Ctor
        public SpecialOfferSlidesRepository(DbContext context) : base(context)
        {
        }
        #endregion
    }
}
