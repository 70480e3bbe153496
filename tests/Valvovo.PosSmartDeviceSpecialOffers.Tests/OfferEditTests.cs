/*
 * Exercises the write paths of SpecialOffersDataService (Add, Delete, Update and slide deletion)
 * and the detail view model's save, each on a fresh database from the constructor.
 * OfferWithChildren gives every offer one group row, one material condition, one station and three
 * slides, so deletes can be checked table by table with TestHost.Count. Results are read back
 * through a new SpecialOffersDataService, so the assertions see what reached the database rather
 * than what the first instance keeps.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using Valvovo.PosSmartDeviceSpecialOffers.Enum;
using Valvovo.PosSmartDeviceSpecialOffers.Services;
using Valvovo.PosSmartDeviceSpecialOffers.Utility;
using Valvovo.PosSmartDeviceSpecialOffers.ViewModel;
using Xunit;

namespace Valvovo.PosSmartDeviceSpecialOffers.Tests
{
    /// <summary>
    /// Deleting, adding and editing an offer with its children.
    /// </summary>
    public class OfferEditTests
    {
        public OfferEditTests()
        {
            TestHost.NewDatabase();
        }

        private static SpecialOffer OfferWithChildren(string name)
        {
            var offer = new SpecialOffer { Name = name, LatinName = name + " latin" };
            offer.SpecialOfferGroups.Add(new SpecialOfferGroup { Number = 1, IsOfferGroup = true, GroupGUID = TestHost.AddGroup(name + " group") });
            offer.SOMaterialConditions.Add(new SpecialOfferMaterialConditions { Number = 1, Name = "Color", Value = "red", IsOfferGroup = true });
            offer.StationsSpecialOffers.Add(new StationSpecialOffer { StationGUID = TestHost.AddStation(name + " station") });
            offer.SpecialOfferSlides.Add(new SpecialOfferSlide { FromQty = 10, DiscountValue = 3 });
            offer.SpecialOfferSlides.Add(new SpecialOfferSlide { FromQty = 1, DiscountValue = 1 });
            offer.SpecialOfferSlides.Add(new SpecialOfferSlide { FromQty = 5, DiscountValue = 2 });
            return offer;
        }

        [Fact]
        public void DeleteRemovesTheOfferWithItsGroupsConditionsStationsAndSlides()
        {
            var service = new SpecialOffersDataService();
            var kept = OfferWithChildren("kept");
            service.Add(OfferWithChildren("deleted"));
            service.Add(kept);

            // Both offers have the same shape, so after the delete each child table must hold
            // exactly the kept offer's rows: one group, one condition, one station and three
            // slides.
            service.Delete(service.GetAll().Single(so => so.Name == "deleted"));

            Assert.Equal("kept", new SpecialOffersDataService().GetAll().Single().Name);
            Assert.Equal(1, TestHost.Count("POSSDSpecialOfferGroup000"));
            Assert.Equal(1, TestHost.Count("POSSDSpecialOfferMaterialConditions000"));
            Assert.Equal(1, TestHost.Count("POSSDStationSpecialOffer000"));
            Assert.Equal(3, TestHost.Count("POSSDSpecialOfferSlides000"));
        }

        [Fact]
        public void NewOffersTakeTheHostEndDateAndTheNextNumberAndNeedFreeNames()
        {
            var service = new SpecialOffersDataService();
            var first = new SpecialOffer { Name = "first", LatinName = "first latin" };
            // A new offer carries its far end date, today's start and NewRecord before any save.
            Assert.Equal(new DateTime(2099, 12, 31), first.EndDate);
            Assert.Equal(DateTime.Today, first.StartDate);
            Assert.Equal(RecordState.NewRecord, first.RecordState);

            // On an empty table the next number is 1; Add then gives the two offers 1 and 2, even
            // though the second has no LatinName.
            Assert.Equal(1, service.GetNewNumber());
            service.Add(first);
            service.Add(new SpecialOffer { Name = "second" });

            var numbers = new SpecialOffersDataService().GetAll().ToDictionary(so => so.Name, so => so.Number);
            Assert.Equal(1, numbers["first"]);
            Assert.Equal(2, numbers["second"]);
            // These return true only when the name is free, so the saved "first" gives false and
            // the unused "third" gives true.
            Assert.False(service.CheckNewSpecialOfferName("first"));
            Assert.True(service.CheckNewSpecialOfferName("third"));
            Assert.False(service.CheckNewSpecialOfferLatinName("first latin"));
            Assert.True(service.CheckNewSpecialOfferLatinName("third latin"));
        }

        [Fact]
        public void TheOfferWindowSavesAOneDayOfferForTodayWhoseTimeRangeHasNoTimes()
        {
            var service = new SpecialOffersDataService();
            // The view model is built before the sends, since Messenger delivers only to handlers
            // registered when a message goes out.
            var window = new SpecialOfferDetailViewModel();
            Messenger.Default.Send<ISpecialOffersDataService>(service);
            // The offer runs from today to today and has a time range that is not linked to the
            // date and carries no times.
            Messenger.Default.Send(new SpecialOffer { Name = "today", Type = (int)SpecialOfferType.SXGD, OfferSpentAmount = 50, Discount = 5,
                IsDateRange = true, StartDate = DateTime.Today, EndDate = DateTime.Today, IsTimeRange = true, IsTimeLinkedToDate = false });

            // Closing the window at the end needs WPF, which Mono lacks; the save has run by then.
            var closing = Record.Exception(() => window.SaveCommand.Execute(null));

            // Any exception other than TypeLoadException fails the test and shows its text. The
            // second assertion confirms the offer was stored.
            Assert.True(closing == null || closing is TypeLoadException, closing?.ToString());
            Assert.Equal("today", new SpecialOffersDataService().GetAll().Single().Name);
        }

        [Fact]
        public void AnOpenedOfferBringsItsChildrenAndSavesEditsAndNewRowsAsAnUpdate()
        {
            var service = new SpecialOffersDataService();
            var other = new SpecialOffer { Name = "other", LatinName = "other latin" };
            service.Add(OfferWithChildren("opened"));
            service.Add(other);

            var listed = service.GetAll().Single(so => so.Name == "opened");
            // The test expects the Updated state set on the listed row to show on the offer opened
            // from it.
            listed.RecordState = RecordState.Updated;
            var opened = service.Get(listed.GUID, true);
            Assert.Equal(RecordState.Updated, opened.RecordState);
            Assert.Single(opened.SpecialOfferGroups);
            Assert.Single(opened.SOMaterialConditions);
            Assert.Single(opened.StationsSpecialOffers);
            Assert.Equal(new double?[] { 1, 5, 10 }, opened.SpecialOfferSlides.Select(s => s.FromQty));
            Assert.Equal((int)ItemType.Group, opened.SpecialOfferGroups[0].ItemType);

            // With the offer's own GUID, its own name counts as usable (true), but a name held by
            // another offer does not (false).
            Assert.True(service.CheckExistSpecialOfferName(opened.GUID, "opened"));
            Assert.False(service.CheckExistSpecialOfferName(opened.GUID, "other"));
            Assert.True(service.CheckExistSpecialOfferLatinName(opened.GUID, "opened latin"));
            Assert.False(service.CheckExistSpecialOfferLatinName(opened.GUID, "other latin"));

            // The groups dialog hands back a new list: the kept row edited and a new row.
            var material = TestHost.AddMaterial("new material");
            var groups = opened.SpecialOfferGroups.ToList();
            groups[0].Qty = 4;
            groups.Add(new SpecialOfferGroup { Number = 2, IsOfferGroup = true, MatGUID = material });
            opened.SpecialOfferGroups = new ObservableCollection<SpecialOfferGroup>(groups);
            opened.Name = "renamed";
            service.Update(opened);

            var saved = new SpecialOffersDataService().Get(opened.GUID, true);
            Assert.Equal("renamed", saved.Name);
            Assert.Equal(2, saved.SpecialOfferGroups.Count);
            Assert.Equal(4, saved.SpecialOfferGroups.Single(g => g.Number == 1).Qty);
            Assert.Equal(material, saved.SpecialOfferGroups.Single(g => g.Number == 2).MatGUID);
            Assert.Equal((int)ItemType.Material, saved.SpecialOfferGroups.Single(g => g.Number == 2).ItemType);
        }
        [Fact]
        public void ASlideDeletedBeforeItWasEverSavedLeavesTheSaveWorking()
        {
            var service = new SpecialOffersDataService();
            var offer = OfferWithChildren("tiers");
            // A blank slide deleted and removed before the first save must not stop Add from
            // storing the offer.
            var blank = new SpecialOfferSlide();
            offer.SpecialOfferSlides.Add(blank);
            service.DeleteSpecialOfferSlide(blank);
            offer.SpecialOfferSlides.Remove(blank);
            service.Add(offer);

            var opened = service.Get(offer.GUID, true);
            // The slides come back sorted, so First is the FromQty 1 slide. Deleting it along with
            // the unsaved FromQty 20 slide leaves 5 and 10.
            var stored = opened.SpecialOfferSlides.First();
            var added = new SpecialOfferSlide { FromQty = 20 };
            opened.SpecialOfferSlides.Add(added);
            foreach (var slide in new[] { added, stored })
            {
                service.DeleteSpecialOfferSlide(slide);
                opened.SpecialOfferSlides.Remove(slide);
            }
            service.Update(opened);

            Assert.Equal(new double?[] { 5, 10 }, new SpecialOffersDataService().Get(offer.GUID, true).SpecialOfferSlides.Select(s => s.FromQty));
        }
    }
}
