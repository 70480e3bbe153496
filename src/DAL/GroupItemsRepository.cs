/*
 * Extends the generic repository for GroupItem with one lookup: the GroupGuid of a GroupItem whose
 * MatGuid equals the passed guid, or null when there is no such row.
 */
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using System;
using System.Data.Entity;
using System.Linq;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    public class GroupItemsRepository : BaseRepository<GroupItem>, IGroupItemsRepository
    {
        public GroupItemsRepository(DbContext context) : base(context)
        {
        }

        public Guid? CheckRelatedToCollectiveGroup(Guid groupGuid)
        {
            // With no ordering, if several rows share the MatGuid, the query does not fix which
            // row's GroupGuid is returned.
            GroupItem group = dbset.Where(gi => gi.MatGuid == groupGuid).FirstOrDefault();
            if (group == null)
                return null;
            else
                return group.GroupGuid;
        }
    }
}
