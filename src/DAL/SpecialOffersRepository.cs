/*
 * Entity Framework repository for SpecialOffer rows, adding offer-specific queries on top of
 * BaseRepository. Most methods query the base class's dbset through LINQ, while a few send raw SQL
 * through context.Database to a view, database functions or a table. GetAll_NotExpiredOrStoped
 * calls CheckExistAvailableOfferQty for each loaded offer, so one listing can run many extra
 * queries.
 */
namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    #region Usings
        using System;
        using System.Data.Entity;
        using System.Data.SqlClient;
        using System.Linq;
        using System.Windows;
        using Data.Models;
        using Enum;
        using Extensions;
        using System.Collections.ObjectModel;
    #endregion

    public class SpecialOffersRepository : BaseRepository<SpecialOffer>, ISpecialOffersRepository
    {
        #region Ctor
        public SpecialOffersRepository(DbContext context) : base(context)
        {
        }
        #endregion



        /// <summary>
        /// Without children, Find returns null when no offer has the GUID. With children, the four
        /// collections are eager-loaded in the same query, and First throws instead when nothing
        /// matches.
        /// </summary>
        public SpecialOffer Get(Guid guid, bool withChilds)
        {
            if (!withChilds)
                return dbset.Find(guid);

            return dbset.Where(so => so.GUID == guid).Include(so => so.SpecialOfferGroups)
                                                     .Include(so => so.StationsSpecialOffers)
                                                     .Include(so => so.SOMaterialConditions)
                                                     .Include(so => so.SpecialOfferSlides)
                                                     .First();
        }

        

        /// <summary>
        /// Max over a nullable column gives null on an empty table, so the first offer gets 1; with
        /// a highest Number of 7 the result is 8.
        /// </summary>
        public int? GetNewNumber()
        {
            int? res = dbset.Max(so => so.Number);
            if (res != null)
                return (res + 1);
            else
                return 1;
        }



        /// <summary>
        /// Returns true only when no offer at all already has this name, so it suits new offers
        /// that have no GUID yet.
        /// </summary>
        public bool CheckNewSpecialOfferName(string newSOName)
        {
            return (dbset.Where(so => so.Name == newSOName).Count() == 0);
        }

        public bool CheckNewSpecialOfferLatinName(string newSOLatinName)
        {
            return (dbset.Where(so => so.LatinName == newSOLatinName).Count() == 0);
        }

        /// <summary>
        /// The offer's own GUID is excluded, so an edited offer that keeps its own name still
        /// passes, and only another offer with that name makes it fail.
        /// </summary>
        public bool CheckExistSpecialOfferName(Guid soGuid, string soName)
        {
            return (dbset.Where(so => so.GUID != soGuid && so.Name == soName).Count() == 0);
        }

        public bool CheckExistSpecialOfferLatinName(Guid soGuid, string soLatinName)
        {
            return (dbset.Where(so => so.GUID != soGuid && so.LatinName == soLatinName).Count() == 0);
        }


        /// <summary>
        /// Rows come from the view, not the table, and are mapped to SpecialOffer by column name;
        /// the context does not track them, so changes to them are not saved through it.
        /// </summary>
        public ObservableCollection<SpecialOffer> GetAllWithStates()
        {
            return context.Database.SqlQuery<SpecialOffer>("SELECT * FROM vwPOSSDSpecialOffer").ToObservableCollection();
        }

        /// <summary>
        /// Returns whether an offer with a quantity limit still has quantity left, asking a
        /// different database function depending on the offer type.
        /// </summary>
        public bool CheckExistAvailableOfferQty(Guid soGuid, SpecialOfferType soType)
        {
            // This query runs for every type, but its result is read only in the Discount and
            // Slides case; FirstOrDefault turns an empty result into 0, which reads as none left.
            var availableQty = context.Database.SqlQuery<double>
                                      ("SELECT dbo.fnPOSSD_Station_GetAvailableOfferQty(@specialOfferGuid)",
                                        new SqlParameter("@specialOfferGuid", soGuid)).FirstOrDefault();
            // BOGO, Bundle, BOGSE and SGP are judged by how many more times the offer can be
            // applied, for example 0 gives false and 3 gives true.
            switch (soType)
            {
                case (SpecialOfferType.BOGO):
                case (SpecialOfferType.Bundle):
                case (SpecialOfferType.BOGSE):
                case (SpecialOfferType.SGP):
                    return (context.Database.SqlQuery<int>
                                               ("SELECT dbo.fnPOSSD_Station_GetAvailableCountOfOfferToApplied(@specialOfferGuid)",
                                                new SqlParameter("@specialOfferGuid", soGuid)).FirstOrDefault() != 0);

                case (SpecialOfferType.Discount):
                case (SpecialOfferType.Slides):
                    return (availableQty != 0);
            }

            // Any type not listed above is treated as still available.
            return true;
        }
        

        /// <summary>
        /// The Where runs in memory after every offer and its children are loaded, because it calls
        /// CheckExistAvailableOfferQty, which cannot be translated to SQL. Each offer with a
        /// nonzero ExpireQty costs one or two extra database queries. ExpireQty and Type must have
        /// values or .Value throws; a date-ranged offer with no start date counts as begun.
        /// </summary>
        public ObservableCollection<SpecialOffer> GetAll_NotExpiredOrStoped()
        {
            return dbset.Include(so => so.SpecialOfferGroups)
                                            .Include(so => so.StationsSpecialOffers)
                                            .Include(so => so.SOMaterialConditions)
                                            .Include(so => so.SpecialOfferSlides)
                                            .ToObservableCollection()
                                            .Where(so => !so.IsForcedToStop       //Is not forced to stop
                                                      && (
                                                            so.ExpireQty.Value == 0 ||   //Offer qty not expired
                                                            CheckExistAvailableOfferQty(so.GUID, (SpecialOfferType)so.Type.Value)
                                                         )
                                                      && (
                                                            so.IsDateRange == true && (((so.StartDate == null || so.StartDate.Value.Date <= DateTime.Now.Date) && (so.EndDate == null || (so.EndDate.Value.Date >= DateTime.Now.Date))))
                                                            ||
                                                            (so.IsDateRange == false)
                                                         )
                      )
                .ToObservableCollection();
        }



        /// <summary>
        /// Returns the Code of the my000 row whose Number is 1, or null when no such row exists.
        /// </summary>
        public string GetSpecialOfferDefaultCurrency()
        {
            return context.Database.SqlQuery<string>("SELECT [Code] FROM my000 WHERE [Number] = 1").FirstOrDefault();
        }
    }
}
