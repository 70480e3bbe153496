/*
 * Reads group data for pickers and hierarchy lookups, returning GuidNameRecord lists as
 * ObservableCollection. GetAll_GuidName queries the inherited dbset through Entity Framework. The
 * two hierarchy methods send raw SQL to database table-valued functions through the shared
 * context.
 */
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using Valvovo.PosSmartDeviceSpecialOffers.DAL.Record;
using Valvovo.PosSmartDeviceSpecialOffers.Extensions;
using System;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    public class GroupsRepository : BaseRepository<Group>, IGroupsRepository
    {
        public GroupsRepository(DbContext context) : base(context)
        {
        }

        public ObservableCollection<GuidNameRecord> GetAll_GuidName()
        {
            // The grKind filter runs in SQL; ToList then materializes the rows, so the projection
            // and name sort happen in memory.
            return dbset.Where(g => g.grKind == 0).ToList().Select(mg => new GuidNameRecord() { GUID = mg.grGUID, Name = mg.grName }).OrderBy(g => g.Name).ToObservableCollection();
        }

        public ObservableCollection<GuidNameRecord> GetGroupChilds(Guid groupGuid)
        {
            // Only GUID carries data here: Name is a constant literal column, so callers needing
            // names must resolve them separately. The GUID is passed as a SqlParameter rather than
            // concatenated.
            return context.Database.SqlQuery<GuidNameRecord>("SELECT GUID, '' AS Name FROM [dbo].[fnGetCollectiveGroupsList](@GroupGUID)", new System.Data.SqlClient.SqlParameter("@GroupGUID", groupGuid)).ToObservableCollection();
        }

        public ObservableCollection<GuidNameRecord> GetGroupParents(Guid groupGuid)
        {
            return context.Database.SqlQuery<GuidNameRecord>("SELECT GUID, '' AS Name FROM [dbo].[fnGetGroupParents](@StartGUID)", new System.Data.SqlClient.SqlParameter("@StartGUID", groupGuid)).ToObservableCollection();
        }
    }
}
