/*
 * Adds one query to the base GroupItem repository that takes a group Guid and returns a nullable
 * Guid.
 */
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using System;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    public interface IGroupItemsRepository : IBaseRepository<GroupItem>
    {
        Guid? CheckRelatedToCollectiveGroup(Guid groupGuid);
    }
}
