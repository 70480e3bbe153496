/*
 * Repository for special offer groups that, beyond the base operations, proposes the next group
 * number from the current maximum.
 */
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using Valvovo.PosSmartDeviceSpecialOffers.DAL.Record;
using System.Data.Entity;
using System.Linq;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    public class SpecialOfferGroupsRepository : BaseRepository<SpecialOfferGroup>, ISpecialOfferGroupsRepository
    {
        public SpecialOfferGroupsRepository(DbContext context) : base(context)
        {
        }

        public int? GetNewNumber()
        {
            int? result = dbset.Max(sog => sog.Number);

            // A null maximum starts numbering at 1; otherwise a maximum of 7 gives 8.
            if (result == null)
                return 1;
            else
                return result + 1;
        }
    }
}
