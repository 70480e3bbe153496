/*
 * Repository for special offer material conditions that adds nothing beyond the inherited base
 * operations; it only passes the DbContext on.
 */
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using Valvovo.PosSmartDeviceSpecialOffers.DAL.Record;
using System.Data.Entity;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    public class SOMaterialConditionsRepository : BaseRepository<SpecialOfferMaterialConditions>, ISOMaterialConditionsRepository
    {
        public SOMaterialConditionsRepository(DbContext context) : base(context)
        {
        }
    }
}
