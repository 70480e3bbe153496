/*
 * Checks how SpecialOffersViewModel.GetState classifies offers, and that stopping, activating and
 * ending an offer survive a save and a reload by a new service. Offer sets IsDateRange exactly
 * when a start date is given and passes both dates through, and each fact then adjusts flags,
 * quantities or times. The first two facts store offers on a fresh database, while the last
 * classifies unsaved offers only. GetState returns an int, so the expected SpecialOfferState
 * values are cast to match.
 */
using System;
using System.Linq;
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using Valvovo.PosSmartDeviceSpecialOffers.Enum;
using Valvovo.PosSmartDeviceSpecialOffers.Services;
using Valvovo.PosSmartDeviceSpecialOffers.ViewModel;
using Xunit;

namespace Valvovo.PosSmartDeviceSpecialOffers.Tests
{
    /// <summary>
    /// The list's states, stopping, activating and ending an offer.
    /// </summary>
    public class OffersListTests
    {
        public OffersListTests()
        {
            TestHost.NewDatabase();
        }

        private static SpecialOffer Offer(string name, DateTime? start, DateTime? end)
        {
            return new SpecialOffer { Name = name, IsDateRange = start != null, StartDate = start, EndDate = end };
        }

        [Fact]
        public void ListShowsEveryOfferWithItsComputedState()
        {
            var service = new SpecialOffersDataService();
            var stopped = Offer("stopped", DateTime.Today, DateTime.Today.AddDays(5));
            stopped.IsForcedToStop = true;
            var usedUp = Offer("used up", DateTime.Today, DateTime.Today.AddDays(5));
            usedUp.ExpireQty = 10;
            service.Add(stopped);
            service.Add(usedUp);
            // Without a start date IsDateRange is false, and the offer is expected as Inactive,
            // like the one starting in two days.
            service.Add(Offer("no dates", null, null));
            service.Add(Offer("future", DateTime.Today.AddDays(2), DateTime.Today.AddDays(5)));
            service.Add(Offer("running", DateTime.Today.AddDays(-2), DateTime.Today.AddDays(5)));
            // An offer that ended yesterday is Expire, while one ending later with a start two
            // days back is Active.
            service.Add(Offer("past", DateTime.Today.AddDays(-9), DateTime.Today.AddDays(-1)));
            TestHost.Execute("INSERT INTO StandInOfferUse (SpecialOfferGUID, Qty, AppliedCount) VALUES (@p0, 10, 1)", usedUp.GUID);

            var states = new SpecialOffersDataService().GetAll().ToDictionary(so => so.Name, so => (SpecialOfferState?)SpecialOffersViewModel.GetState(so));

            Assert.Equal(SpecialOfferState.Stop, states["stopped"]);
            Assert.Equal(SpecialOfferState.Expire, states["used up"]);
            Assert.Equal(SpecialOfferState.Inactive, states["no dates"]);
            Assert.Equal(SpecialOfferState.Inactive, states["future"]);
            Assert.Equal(SpecialOfferState.Active, states["running"]);
            Assert.Equal(SpecialOfferState.Expire, states["past"]);
        }
        [Fact]
        public void StoppingActivatingAndEndingAreStoredAndReadBackByAFreshService()
        {
            var service = new SpecialOffersDataService();
            service.Add(Offer("to stop", DateTime.Today.AddDays(-1), DateTime.Today.AddDays(5)));
            service.Add(Offer("to activate", null, null));
            service.Add(Offer("to end", DateTime.Today.AddDays(-1), DateTime.Today.AddDays(5)));

            var toStop = service.GetAll().Single(so => so.Name == "to stop");
            toStop.RecordState = RecordState.Updated;
            // Only this offer has RecordState set to Updated before its Update; the stop flag is
            // expected back from a fresh read.
            toStop.IsForcedToStop = true;
            service.Update(toStop);

            var toActivate = service.GetAll().Single(so => so.Name == "to activate");
            Assert.Equal((int)SpecialOfferState.Inactive, SpecialOffersViewModel.GetState(toActivate));
            toActivate.IsDateRange = true;
            toActivate.StartDate = DateTime.Today;
            service.Update(toActivate);

            var toEnd = service.GetAll().Single(so => so.Name == "to end");
            toEnd.EndDate = DateTime.Today;
            service.Update(toEnd);

            var offers = new SpecialOffersDataService().GetAll().ToDictionary(so => so.Name);
            Assert.True(offers["to stop"].IsForcedToStop);
            Assert.Equal((int)SpecialOfferState.Stop, SpecialOffersViewModel.GetState(offers["to stop"]));
            Assert.Equal(DateTime.Today, offers["to activate"].StartDate);
            Assert.Equal((int)SpecialOfferState.Active, SpecialOffersViewModel.GetState(offers["to activate"]));
            Assert.Equal(DateTime.Today, offers["to end"].EndDate);
            // An offer ended today runs to the end of the day.
            Assert.Equal((int)SpecialOfferState.Active, SpecialOffersViewModel.GetState(offers["to end"]));
        }

        [Fact]
        public void StateRulesTakeTheirOrderAndLinkedTimes()
        {
            var usedUpButStopped = Offer("stopped", DateTime.Today.AddDays(-1), DateTime.Today.AddDays(5));
            // The stop flag decides ahead of ExpireQty, so this offer is Stop.
            usedUpButStopped.IsForcedToStop = true;
            usedUpButStopped.ExpireQty = 3;
            var endsToday = Offer("ends today", DateTime.Today.AddDays(-1), DateTime.Today);
            var startsLaterToday = Offer("linked start", DateTime.Today, DateTime.Today.AddDays(5));
            startsLaterToday.IsTimeRange = true;
            startsLaterToday.IsTimeLinkedToDate = true;
            startsLaterToday.StartTime = DateTime.Now.AddHours(1);
            var endedByItsTime = Offer("ended at midnight", DateTime.Today.AddDays(-3), DateTime.Today);
            // Unlike endsToday, which is Active, this offer has an EndTime at today's midnight and
            // is expected as Expire although its end date is today and IsTimeRange is false.
            endedByItsTime.EndTime = DateTime.Today;
            var linkedButEndedYesterday = Offer("linked, ended", DateTime.Today.AddDays(-3), DateTime.Today.AddDays(-1));
            linkedButEndedYesterday.IsTimeRange = true;
            linkedButEndedYesterday.IsTimeLinkedToDate = true;
            // A linked 08:00 start does not carry the offer past an end date of yesterday, so it
            // is Expire.
            linkedButEndedYesterday.StartTime = DateTime.Today.AddHours(8);
            var onlyAnEndDate = Offer("only an end date", null, DateTime.Today.AddDays(5));
            // With IsDateRange forced on and no start date, the missing start counts as already
            // begun, and the offer is Active.
            onlyAnEndDate.IsDateRange = true;

            Assert.Equal((int)SpecialOfferState.Stop, SpecialOffersViewModel.GetState(usedUpButStopped));
            Assert.Equal((int)SpecialOfferState.Active, SpecialOffersViewModel.GetState(endsToday));
            Assert.Equal(DateTime.Now.Date == startsLaterToday.StartTime.Value.Date ? (int)SpecialOfferState.Inactive : (int)SpecialOfferState.Active,
                SpecialOffersViewModel.GetState(startsLaterToday));
            Assert.Equal((int)SpecialOfferState.Expire, SpecialOffersViewModel.GetState(endedByItsTime));
            Assert.Equal((int)SpecialOfferState.Expire, SpecialOffersViewModel.GetState(linkedButEndedYesterday));
            Assert.Equal((int)SpecialOfferState.Active, SpecialOffersViewModel.GetState(onlyAnEndDate));
        }
    }
}
