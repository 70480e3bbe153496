/*
 * Extends the Station repository with one query that lists stations as GuidNameRecord items
 * instead of full Station entities.
 */
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using Valvovo.PosSmartDeviceSpecialOffers.DAL.Record;
using System.Collections.ObjectModel;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    public interface IStationsRepository : IBaseRepository<Station>
    {
        ObservableCollection<GuidNameRecord> GetAll_GuidName();
    }
}
