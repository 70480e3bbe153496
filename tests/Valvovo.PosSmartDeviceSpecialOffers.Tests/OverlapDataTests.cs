/*
 * Checks on a fresh database what SpecialOffersDataService returns for the overlap check. It
 * covers which saved offers count as live (by stop flag, usage limit and dates), which materials a
 * group reaches through its subgroups, and which materials match property conditions. Each test
 * adds rows through the service or TestHost and reads them back through a new service instance.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using Valvovo.PosSmartDeviceSpecialOffers.Enum;
using Valvovo.PosSmartDeviceSpecialOffers.Services;
using Xunit;

namespace Valvovo.PosSmartDeviceSpecialOffers.Tests
{
    /// <summary>
    /// What the overlap check on save reads: the live offers and the materials of groups and properties.
    /// </summary>
    public class OverlapDataTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts on an empty database and
        /// rows from other tests can't change the counts.
        /// </summary>
        public OverlapDataTests()
        {
            TestHost.NewDatabase();
        }

        /// <summary>
        /// IsDateRange follows only the start date, so an offer with just an end date must set it
        /// by hand, as is done below.
        /// </summary>
        private static SpecialOffer Offer(string name, DateTime? start, DateTime? end, SpecialOfferType type = SpecialOfferType.Discount)
        {
            return new SpecialOffer { Name = name, Type = (int)type, IsDateRange = start != null, StartDate = start, EndDate = end };
        }

        [Fact]
        public void LiveOffersLeaveOutStoppedUsedUpAndOutOfRangeOffers()
        {
            var service = new SpecialOffersDataService();
            var stopped = Offer("stopped", DateTime.Today, null);
            stopped.IsForcedToStop = true;
            var usedUp = Offer("used up", DateTime.Today, null, SpecialOfferType.BOGO);
            usedUp.ExpireQty = 2;
            var partlyUsed = Offer("partly used", DateTime.Today, null, SpecialOfferType.Slides);
            partlyUsed.ExpireQty = 5;
            var onlyAnEndDate = Offer("only an end date", null, DateTime.Today.AddDays(1));
            onlyAnEndDate.IsDateRange = true;
            service.Add(stopped);
            service.Add(usedUp);
            service.Add(partlyUsed);
            service.Add(onlyAnEndDate);
            service.Add(Offer("no dates", null, null));
            service.Add(Offer("running", DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1)));
            service.Add(Offer("future", DateTime.Today.AddDays(1), DateTime.Today.AddDays(3)));
            service.Add(Offer("past", DateTime.Today.AddDays(-3), DateTime.Today.AddDays(-1)));
            // Used up has an applied count of 2 against its ExpireQty of 2, while partly used has
            // 4 against 5, so one use is left.
            TestHost.Execute("INSERT INTO StandInOfferUse (SpecialOfferGUID, Qty, AppliedCount) VALUES (@p0, 9, 2)", usedUp.GUID);
            TestHost.Execute("INSERT INTO StandInOfferUse (SpecialOfferGUID, Qty, AppliedCount) VALUES (@p0, 4, 4)", partlyUsed.GUID);

            // Stopped, used up, future (starts tomorrow) and past (ended yesterday) drop out,
            // while an offer with no dates or only an end date stays live.
            var live = new SpecialOffersDataService().GetAll_NotExpiredOrStoped().Select(so => so.Name).OrderBy(n => n);

            Assert.Equal(new[] { "no dates", "only an end date", "partly used", "running" }, live);
            Assert.False(service.CheckExistAvailableOfferQty(usedUp.GUID, SpecialOfferType.BOGO));
            Assert.True(service.CheckExistAvailableOfferQty(partlyUsed.GUID, SpecialOfferType.Slides));
        }

        [Fact]
        public void GroupMaterialsReachIntoSubgroups()
        {
            // Juices sits under drinks, so orange juice must be reached through the subgroup, and
            // bread under food must not appear.
            var drinks = TestHost.AddGroup("drinks");
            var juices = TestHost.AddGroup("juices", drinks);
            var food = TestHost.AddGroup("food");
            var water = TestHost.AddMaterial("water", drinks);
            var orange = TestHost.AddMaterial("orange juice", juices);
            TestHost.AddMaterial("bread", food);

            var mats = new SpecialOffersDataService().GetGroupMats(drinks);

            // Both sides are sorted by GUID because the order of the returned materials is not
            // part of the check.
            Assert.Equal(new[] { orange, water }.OrderBy(g => g), mats.Select(m => m.GUID).OrderBy(g => g));
            Assert.Contains(mats, m => m.GUID == orange && m.Name == "orange juice");
        }

        [Fact]
        public void PropertiesMatchAnyConditionTogetherAndOneConditionAlone()
        {
            // The green shirt's origin abroad2 only starts with abroad, so its absence from the
            // results shows that values match whole, not by prefix.
            var redShirt = TestHost.AddMaterial("red shirt", color: "red", origin: "home");
            var blueShirt = TestHost.AddMaterial("blue shirt", color: "blue", origin: "abroad");
            TestHost.AddMaterial("green shirt", color: "green", origin: "abroad2");
            var service = new SpecialOffersDataService();
            var red = new SpecialOfferMaterialConditions { Name = "Color", Value = "red" };
            var abroad = new SpecialOfferMaterialConditions { Name = "Origin", Value = "abroad" };

            // The conditions join with OR: red matches the red shirt and Origin abroad matches the
            // blue shirt, though neither shirt meets both.
            var anyOf = service.GetMatsByProperties(new ObservableCollection<SpecialOfferMaterialConditions> { red, abroad });

            Assert.Equal(new[] { blueShirt, redShirt }.OrderBy(g => g), anyOf.Select(m => m.GUID).OrderBy(g => g));
            Assert.Empty(service.GetMatsByProperties(new ObservableCollection<SpecialOfferMaterialConditions>()));
            Assert.Equal(new[] { blueShirt }, service.GetMatsByProperty(abroad).Select(m => m.GUID));
            // A property name that matches nothing filters nothing, so all three materials come
            // back.
            Assert.Equal(3, service.GetMatsByProperty(new SpecialOfferMaterialConditions { Name = "Unknown", Value = "x" }).Count);
        }
    }
}
