/*
 * Reads Material rows through the inherited dbset and context and returns GUID/name pairs as
 * observable collections. Lists cover top-level materials, segmented materials and the sub-items
 * of one parent. The condition methods turn SpecialOfferMaterialConditions entries into one
 * expression tree, combined with And for matching a single material and with Or for searching.
 * CheckGroupProperty first loads a group's members through a SQL table-valued function, then runs
 * the single-material check once per member.
 */
using Valvovo.PosSmartDeviceSpecialOffers.DAL.Record;
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using System;
using System.Linq;
using System.Linq.Expressions;
using Valvovo.PosSmartDeviceSpecialOffers.Extensions;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Data.SqlClient;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL
{
    public class MaterialsRepository : BaseRepository<Material>, IMaterialsRepository
    {
        public MaterialsRepository(DbContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Returns materials with no parent or an empty-GUID parent, sorted by name in memory after
        /// loading.
        /// </summary>
        public ObservableCollection<GuidNameRecord> GetAll_GuidName()
        {
            dbset.ToList();
            // ToList runs the filter in the database, so the projection into GuidNameRecord and
            // the OrderBy run on loaded objects.
            return dbset.Where(m => !m.mtParent.HasValue || m.mtParent.Value == Guid.Empty).
                            ToList().
                            Select(m => new GuidNameRecord { GUID = m.mtGUID, Name = m.mtName }).
                            OrderBy(m => m.Name).
                            ToObservableCollection();
        }

        /// <summary>
        /// Returns materials whose nullable mtHasSegments is true; null and false are both
        /// excluded.
        /// </summary>
        public ObservableCollection<GuidNameRecord> GetCompound_GuidName()
        {
            return dbset.Where(m => m.mtHasSegments.HasValue && m.mtHasSegments.Value == true).
                            ToList().
                            Select(m => new GuidNameRecord { GUID = m.mtGUID, Name = m.mtName }).
                            OrderBy(m => m.Name).
                            ToObservableCollection();
        }
        /// <summary>
        /// Returns the children of matGuid, named by mtCompositionName rather than mtName.
        /// </summary>
        public ObservableCollection<GuidNameRecord> GetCompound_SubItem_GuidName(Guid matGuid)
        {
            return dbset.Where(m => m.mtParent.Value == matGuid).
                            ToList().
                            Select(m => new GuidNameRecord { GUID = m.mtGUID, Name = m.mtCompositionName }).
                            OrderBy(m => m.Name).
                            ToObservableCollection();
        }

        /// <summary>
        /// Returns true as soon as one group member meets every condition, so it issues one count
        /// query per member until a match. An empty group gives false.
        /// </summary>
        public bool CheckGroupProperty(Guid groupGuid, ObservableCollection<SpecialOfferMaterialConditions> properties)
        {
            var groupMats = GetGroupMats(groupGuid);
            foreach (var mat in groupMats)
            {
                if (CheckMatProperties(mat.GUID,properties))
                { return true; }
            }
            return false;
        }
        /// <summary>
        /// Starts from a GUID match and adds one equality per recognised condition name, so the
        /// material must meet all of them. For example, Color=Red and Dim=10 give mtGUID == matGuid
        /// &amp;&amp; mtColor == "Red" &amp;&amp; mtDim == "10". An empty list only checks that the
        /// material exists.
        /// </summary>
        public bool CheckMatProperties(Guid matGuid, ObservableCollection<SpecialOfferMaterialConditions> properties)
        {
            Expression<Func<Material, bool>> predicate = (m => m.mtGUID == matGuid);
            // Each lambda captures the mc of its own iteration, because foreach gives each pass a
            // fresh variable. Every condition therefore keeps its own Value when the query runs
            // later.
            foreach (var mc in properties)
            {
               // Names outside these eight cases add no condition and are ignored.
               switch (mc.Name)
                {
                    case "Dim":
                        predicate = predicate.And(m => m.mtDim == mc.Value);
                        break;
                    case "Origin":
                        predicate = predicate.And(m => m.mtOrigin == mc.Value);
                        break;
                    case "Pos":
                        predicate = predicate.And(m => m.mtPos == mc.Value);
                        break;
                    case "Company":
                        predicate = predicate.And(m => m.mtCompany == mc.Value);
                        break;
                    case "Color":
                        predicate = predicate.And(m => m.mtColor == mc.Value);
                        break;
                    case "Provenance":
                        predicate = predicate.And(m => m.mtProvenance == mc.Value);
                        break;
                    case "Quality":
                        predicate = predicate.And(m => m.mtQuality == mc.Value);
                        break;
                    case "Model":
                        predicate = predicate.And(m => m.mtModel == mc.Value);
                        break;

                }
            }

 
            // The combined predicate is sent to the database as one query, and its count is
            // compared with zero.
            return dbset.Where(predicate).Count() > 0;

        }
        /// <summary>
        /// Runs a parameterised call to fnGetMatOfGroupList. Its GUID and Name columns are mapped
        /// by name onto GuidNameRecord properties.
        /// </summary>
        public ObservableCollection<GuidNameRecord> GetGroupMats(Guid groupGuid)
        {
            return context.Database.SqlQuery<GuidNameRecord>("SELECT GUID, Name FROM [dbo].[fnGetMatOfGroupList](@groupGuid)", new SqlParameter("@groupGuid", groupGuid)).
                                   ToObservableCollection();
        }
        /// <summary>
        /// Returns materials that meet at least one condition. For example, Color=Red and Dim=10
        /// give false || mtColor == "Red" || mtDim == "10".
        /// </summary>
        public ObservableCollection<GuidNameRecord> GetMatsByProperties(ObservableCollection<SpecialOfferMaterialConditions> properties)
        {
            // The seed is false, so an empty list, or one with only unrecognised names, matches
            // nothing and returns an empty collection.
            Expression<Func<Material, bool>> predicate = (m => false);
            foreach (var mc in properties)
            {
                switch (mc.Name)
                {
                    case "Dim":
                        predicate = predicate.Or(m => m.mtDim == mc.Value);
                        break;
                    case "Origin":
                        predicate = predicate.Or(m => m.mtOrigin == mc.Value);
                        break;
                    case "Pos":
                        predicate = predicate.Or(m => m.mtPos == mc.Value);
                        break;
                    case "Company":
                        predicate = predicate.Or(m => m.mtCompany == mc.Value);
                        break;
                    case "Color":
                        predicate = predicate.Or(m => m.mtColor == mc.Value);
                        break;
                    case "Provenance":
                        predicate = predicate.Or(m => m.mtProvenance == mc.Value);
                        break;
                    case "Quality":
                        predicate = predicate.Or(m => m.mtQuality == mc.Value);
                        break;
                    case "Model":
                        predicate = predicate.Or(m => m.mtModel == mc.Value);
                        break;
                        
                }


            }

            return dbset.Where(predicate).
                                   ToList().
                                   Select(m => new GuidNameRecord { GUID = m.mtGUID, Name = m.mtName }).
                                   ToObservableCollection();
        }

        /// <summary>
        /// Filters on one condition, seeded with true.
        /// </summary>
        public ObservableCollection<GuidNameRecord> GetMatsByProperty(SpecialOfferMaterialConditions property)
        {
            Expression<Func<Material, bool>> predicate = (m => true);
            // An unrecognised name leaves the predicate as m => true, so every material is
            // returned.
            switch (property.Name)
            {
                case "Dim":
                    predicate = predicate.And(m => m.mtDim == property.Value);
                    break;
                case "Origin":
                    predicate = predicate.And(m => m.mtOrigin == property.Value);
                    break;
                case "Pos":
                    predicate = predicate.And(m => m.mtPos == property.Value);
                    break;
                case "Company":
                    predicate = predicate.And(m => m.mtCompany == property.Value);
                    break;
                case "Color":
                    predicate = predicate.And(m => m.mtColor == property.Value);
                    break;
                case "Provenance":
                    predicate = predicate.And(m => m.mtProvenance == property.Value);
                    break;
                case "Quality":
                    predicate = predicate.And(m => m.mtQuality == property.Value);
                    break;
                case "Model":
                    predicate = predicate.And(m => m.mtModel == property.Value);
                    break;

            }
            // Unlike the list methods above, the results are not sorted and keep the database's
            // order.
            return dbset.Where(predicate).
                                   ToList().
                                   Select(m => new GuidNameRecord { GUID = m.mtGUID, Name = m.mtName }).
                                   ToObservableCollection();
        }


    }
}
