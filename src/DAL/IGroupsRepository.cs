/*
 * Extends the Group repository with queries that return GuidNameRecord lists rather than full
 * entities: one for all groups, and two for the records linked to a given group as children or as
 * parents.
 */
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using Valvovo.PosSmartDeviceSpecialOffers.DAL.Record;
using System;
using System.Collections.ObjectModel;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    public interface IGroupsRepository : IBaseRepository<Group>
    {
        ObservableCollection<GuidNameRecord> GetAll_GuidName();
        ObservableCollection<GuidNameRecord> GetGroupChilds(Guid groupGuid);
        ObservableCollection<GuidNameRecord> GetGroupParents(Guid groupGuid);


    }
}
