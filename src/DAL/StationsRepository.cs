/*
 * Entity Framework repository for Station rows, built on BaseRepository over the DbContext it is
 * given. Besides the inherited access, it offers a list of stations reduced to their GUID and
 * Name, which callers can bind to because it is returned as an ObservableCollection.
 */
namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    #region Usings
        using System.Data.Entity;
        using System.Data.SqlClient;
        using System.Linq;
        using System.Windows;
        using Data.Models;
        using Record;
        using Extensions;
        using System.Collections.ObjectModel;
    #endregion

    public class StationsRepository : BaseRepository<Station>, IStationsRepository
    {
        #region Ctor
        public StationsRepository(DbContext context) : base(context)
        {
        }
        #endregion


        /// <summary>
        /// ToList loads every full station row into memory first, and the projection to
        /// GuidNameRecord runs there, so the query fetches all columns, not only GUID and Name.
        /// </summary>
        public ObservableCollection<GuidNameRecord> GetAll_GuidName()
        {
            return this.dbset.ToList()
                             .Select(s => { return new GuidNameRecord()
                                                   {
                                                       GUID = s.GUID,
                                                       Name = s.Name
                                                   };
                                          }
                                    )
                            .ToObservableCollection();
        }
    }
}
