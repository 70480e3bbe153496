/*
 * Entity Framework context that maps the special-offer models to their tables and views,
 * connecting through FileInfo.ConnectionString. OnModelCreating builds the model once per context
 * type, and EF caches it for later instances. A SpecialOffer owns four child sets, and each child
 * holds a required SpecialOfferGUID pointing back to it. Group, Material, Station and GroupItem
 * are mapped flat.
 */
using System.Data.Entity;
using Valvovo.Net.App;
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using Valvovo.PosSmartDeviceSpecialOffers.Enum;

namespace Valvovo.PosSmartDeviceSpecialOffers.Data
{
    class SODbContext : DbContext
    {
        public SODbContext() : base(FileInfo.ConnectionString)
        {
        }
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);

            // Ignore drops State and RecordState from the model, so no column is expected for them
            // and their values are never saved or loaded.
            modelBuilder.Entity<SpecialOffer>().
                ToTable("POSSDSpecialOffer000").
                HasKey(so => so.GUID).
                Ignore(so => so.State).
                Ignore(so => so.RecordState);

            modelBuilder.Entity<StationSpecialOffer>().
                ToTable("POSSDStationSpecialOffer000").
                Ignore(sso => sso.RecordState).
                HasKey(sso => sso.GUID).
                HasRequired(sso => sso.SpecialOffer).
                WithMany(so => so.StationsSpecialOffers).
                HasForeignKey(sso => sso.SpecialOfferGUID);

            modelBuilder.Entity<SpecialOfferGroup>().
                ToTable("POSSDSpecialOfferGroup000").
                Ignore(sog => sog.ItemType).
                Ignore(sog => sog.RecordState).
                HasKey(sog => sog.GUID).
                HasRequired(sog => sog.SpecialOffer).
                WithMany(so => so.SpecialOfferGroups).
                HasForeignKey(sog => sog.SpecialOfferGUID);

            modelBuilder.Entity<SpecialOfferMaterialConditions>().
                ToTable("POSSDSpecialOfferMaterialConditions000").
                Ignore(somc => somc.DisplayName).
                Ignore(somc => somc.RecordState).
                HasKey(somc => somc.GUID).
                HasRequired(somc => somc.SpecialOffer).
                WithMany(so => so.SOMaterialConditions).
                HasForeignKey(somc => somc.SpecialOfferGUID);

            modelBuilder.Entity<SpecialOfferSlide>().
                ToTable("POSSDSpecialOfferSlides000").
                HasKey(sog => sog.GUID).
                HasRequired(sog => sog.SpecialOffer).
                WithMany(so => so.SpecialOfferSlides).
                HasForeignKey(sog => sog.SpecialOfferGUID);

            // Group and Material read from the vwGr and vwMt views rather than from tables.
            modelBuilder.Entity<Group>().
                ToTable("vwGr").
                HasKey(g => g.grGUID);

            modelBuilder.Entity<Station>().
                ToTable("POSSDStation000").
                HasKey(s => s.GUID);

            modelBuilder.Entity<Material>().
                ToTable("vwMt").
                HasKey(m => m.mtGUID);

            // Composite key: a GroupItem is identified by its group and material pair, so two rows
            // with the same pair cannot both be tracked.
            modelBuilder.Entity<GroupItem>().
                ToTable("gri000").
                HasKey(gi => new { gi.GroupGuid, gi.MatGuid });
        }
    }
}
