/*
 * Checks the read queries behind the groups dialog, each on a fresh database that the constructor
 * builds with TestHost.NewDatabase; since xUnit makes a new instance per fact, every fact starts
 * with empty host tables. Rows are seeded with TestHost helpers or raw INSERTs, and then a
 * SpecialOffersDataService is queried and its answers compared by name or GUID. Each fact pairs a
 * row that should appear with one that should not, such as a collective group, a child material, a
 * sibling group or a mismatching property.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using Valvovo.PosSmartDeviceSpecialOffers.Services;
using Xunit;

namespace Valvovo.PosSmartDeviceSpecialOffers.Tests
{
    /// <summary>
    /// What the groups dialog reads: its choices, related groups and the property checks.
    /// </summary>
    public class GroupDialogDataTests
    {
        public GroupDialogDataTests()
        {
            TestHost.NewDatabase();
        }

        [Fact]
        public void ChoicesListPlainGroupsTopLevelMaterialsAndACompoundsParts()
        {
            TestHost.AddGroup("b group");
            TestHost.AddGroup("a group");
            TestHost.AddGroup("collective", kind: 1);
            var compound = TestHost.AddMaterial("meal", hasSegments: true);
            var part = TestHost.AddMaterial("meal drink", parent: compound);
            TestHost.AddMaterial("bread");
            var service = new SpecialOffersDataService();

            Assert.Equal(new[] { "a group", "b group" }, service.GetGroups().Select(g => g.Name));
            // "meal drink" has a parent and is expected to be missing, so only top-level materials
            // are listed, and the compound "meal" is among them.
            Assert.Equal(new[] { "bread", "meal" }, service.GetMaterials().Select(m => m.Name));
            // The part added under the compound is its only expected segment, and a part that has
            // no segments of its own gives an empty list.
            Assert.Equal(new[] { part }, service.GetCompoundSubMaterials(compound).Select(m => m.GUID));
            Assert.Empty(service.GetCompoundSubMaterials(part));
        }

        [Fact]
        public void RelatedGroupsAreTheParentsThenTheChildrenAtAnyDepth()
        {
            // Chain root → middle → leaf → leaf child, plus "other" as a sibling of middle under
            // root.
            var root = TestHost.AddGroup("root");
            var middle = TestHost.AddGroup("middle", root);
            var leaf = TestHost.AddGroup("leaf", middle);
            var leafChild = TestHost.AddGroup("leaf child", leaf);
            TestHost.AddGroup("other", root);

            var related = new SpecialOffersDataService().GetGroupParentsChilds(middle).Select(g => g.GUID);

            // For middle the expected order is its parent first and then its descendants at every
            // depth. Middle itself and its sibling "other" are excluded.
            Assert.Equal(new[] { root, leaf, leafChild }, related);
        }

        [Fact]
        public void PropertyChecksNeedEveryConditionOnAMaterialOrOnOneMaterialOfTheGroup()
        {
            var shirts = TestHost.AddGroup("shirts");
            var redHome = TestHost.AddMaterial("red home shirt", shirts, color: "red", origin: "home");
            TestHost.AddMaterial("blue home shirt", shirts, color: "blue", origin: "home");
            var service = new SpecialOffersDataService();
            var redAndHome = new ObservableCollection<SpecialOfferMaterialConditions>
            {
                new SpecialOfferMaterialConditions { Name = "Color", Value = "red" },
                new SpecialOfferMaterialConditions { Name = "Origin", Value = "home" }
            };
            var greenAndHome = new ObservableCollection<SpecialOfferMaterialConditions>
            {
                new SpecialOfferMaterialConditions { Name = "Color", Value = "green" },
                new SpecialOfferMaterialConditions { Name = "Origin", Value = "home" }
            };

            Assert.True(service.CheckMatProperties(redHome, redAndHome));
            // Origin "home" matches but colour "green" does not, and one failed condition is
            // enough to fail the whole check.
            Assert.False(service.CheckMatProperties(redHome, greenAndHome));
            // The group passes because one member, the red home shirt, meets both conditions; the
            // blue shirt's colour mismatch does not matter.
            Assert.True(service.CheckGroupProperties(shirts, redAndHome));
            Assert.False(service.CheckGroupProperties(shirts, greenAndHome));
            // A group with no materials has nothing that could meet the conditions, so it fails.
            Assert.False(service.CheckGroupProperties(TestHost.AddGroup("empty"), redAndHome));
        }

        [Fact]
        public void CollectiveGroupLinkAndDefaultCurrencyComeFromTheHostTables()
        {
            var collective = TestHost.AddGroup("collective", kind: 1);
            var member = TestHost.AddGroup("member");
            // A gri000 row with ItemType 1 records member as an item of the collective group; that
            // row is all CheckRelatedToCollectiveGroup has to find.
            TestHost.Execute("INSERT INTO gri000 (GroupGuid, MatGuid, ItemType) VALUES (@p0, @p1, 1)", collective, member);
            TestHost.Execute("INSERT INTO my000 (GUID, Number, Code) VALUES (@p0, 2, 'EUR'), (@p1, 1, 'USD')", Guid.NewGuid(), Guid.NewGuid());
            var service = new SpecialOffersDataService();

            // Asking for the member gives the collective group's GUID, while asking for the
            // collective group itself gives null, as nothing contains it.
            Assert.Equal(collective, service.CheckRelatedToCollectiveGroup(member));
            Assert.Null(service.CheckRelatedToCollectiveGroup(collective));
            // USD is inserted second but has Number 1 against EUR's 2, so the default currency
            // follows the lowest Number and not the insertion order.
            Assert.Equal("USD", service.GetSpecialOfferDefaultCurrency());
        }
    }
}
