/*
 * Checks that SpecialOfferGroup keeps ItemType and its group, material and sub-material references
 * in step. Setting a reference sets the type, setting the type clears the references of other
 * types, and a new row starts with fixed defaults.
 */
using System;
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using Valvovo.PosSmartDeviceSpecialOffers.Enum;
using Xunit;

namespace Valvovo.PosSmartDeviceSpecialOffers.Tests
{
    public class SpecialOfferGroupTests
    {
        [Fact]
        public void ItemTypeKeepsOnlyTheReferencesOfItsType()
        {
            var row = new SpecialOfferGroup { GroupGUID = Guid.NewGuid(), MatGUID = Guid.NewGuid() };
            row.SubMaterialGuid = Guid.NewGuid();
            // The initializer sets the group and then the material, and the sub-material set last
            // makes the row Compound.
            Assert.Equal((int)ItemType.Compound, row.ItemType);

            row.ItemType = (int)ItemType.Group;
            Assert.Null(row.MatGUID);
            Assert.Null(row.SubMaterialGuid);
            Assert.NotNull(row.GroupGUID);

            row.MatGUID = Guid.NewGuid();
            row.ItemType = (int)ItemType.Material;
            Assert.Null(row.GroupGUID);
            Assert.NotNull(row.MatGUID);

            row.SubMaterialGuid = Guid.NewGuid();
            // Compound keeps only the sub-material and clears even the material.
            row.ItemType = (int)ItemType.Compound;
            Assert.Null(row.GroupGUID);
            Assert.Null(row.MatGUID);
            Assert.NotNull(row.SubMaterialGuid);
        }

        [Fact]
        public void ReferencesSetTheItemTypeAndACompoundKeepsItsTypeForItsMaterial()
        {
            var row = new SpecialOfferGroup();
            Assert.Equal((int)MaterialUnit.Unit1, row.UnitType);
            Assert.Equal((int)MaterialPrice.AnyPrice, row.PriceType);
            Assert.Equal(RecordState.NewRecord, row.RecordState);

            row.GroupGUID = Guid.NewGuid();
            Assert.Equal((int)ItemType.Group, row.ItemType);
            row.MatGUID = Guid.NewGuid();
            Assert.Equal((int)ItemType.Material, row.ItemType);

            row.ItemType = (int)ItemType.Compound;
            // While the row is Compound, assigning a material or the sub-material leaves the type
            // Compound rather than switching it.
            row.MatGUID = Guid.NewGuid();
            Assert.Equal((int)ItemType.Compound, row.ItemType);
            row.SubMaterialGuid = Guid.Empty;
            Assert.Equal((int)ItemType.Compound, row.ItemType);
        }
    }
}
