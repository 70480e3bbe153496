/*
 * Entity read from the vwMt view and keyed by mtGUID, as configured in SODbContext; it holds
 * column values only, with no logic and no relationships. EF binds each property to the view
 * column of the same name by convention. A property with no matching column makes queries fail, so
 * renaming one needs a matching column rename or an explicit mapping.
 */
using System;

namespace Valvovo.PosSmartDeviceSpecialOffers.Data.Models
{
    public class Material
    {
        /// <summary>
        /// The only non-nullable property and the entity key: EF tracks one instance per value, and
        /// a NULL here cannot be loaded.
        /// </summary>
        public Guid mtGUID { get; set; }
        public int? mtNumber { get; set; }
        public string mtName { get; set; }
        public string mtCode { get; set; }
        public string mtLatinName { get; set; }
        public string mtBarCode { get; set; }
        public string mtCodedCode { get; set; }
        /// <summary>
        /// Nullable Guid with no relationship configured in SODbContext, so EF loads it as a plain
        /// value and never fills a navigation from it.
        /// </summary>
        public Guid? mtGroup { get; set; }
        public string mtUnity { get; set; }
        public string mtSpec { get; set; }
        public double? mtQty { get; set; }
        public double? mtHigh { get; set; }
        public double? mtLow { get; set; }
        public double? mtOrder { get; set; }
        public double? mtWhole { get; set; }
        public double? mtHalf { get; set; }
        public double? mtVendor { get; set; }
        public double? mtExport { get; set; }
        public double? mtRetail { get; set; }
        public double? mtEndUser { get; set; }
        public double? mtMaxPrice { get; set; }
        public double? mtAvgPrice { get; set; }
        public double? mtLastPrice { get; set; }
        /// <summary>
        /// The price columns repeat with suffixes 2 and 3; each is a separate column mapped on its
        /// own, so all three sets must exist in the view.
        /// </summary>
        public double? mtWhole2 { get; set; }
        public double? mtHalf2 { get; set; }
        public double? mtVendor2 { get; set; }
        public double? mtExport2 { get; set; }
        public double? mtRetail2 { get; set; }
        public double? mtEndUser2 { get; set; }
        public double? mtMaxPrice2 { get; set; }
        public double? mtLastPrice2 { get; set; }
        public double? mtWhole3 { get; set; }
        public double? mtHalf3 { get; set; }
        public double? mtVendor3 { get; set; }
        public double? mtExport3 { get; set; }
        public double? mtRetail3 { get; set; }
        public double? mtEndUser3 { get; set; }
        public double? mtMaxPrice3 { get; set; }
        public double? mtLastPrice3 { get; set; }
        public int? mtPriceType { get; set; }
        public int? mtSellType { get; set; }
        public double? mtBonusOne { get; set; }
        public Guid? mtPicture { get; set; }
        public double? mtCurrencyVal { get; set; }
        public Guid? mtCurrencyPtr { get; set; }
        public double? mtUseFlag { get; set; }
        public string mtOrigin { get; set; }
        public string mtCompany { get; set; }
        public int? mtType { get; set; }
        public int? mtSecurity { get; set; }
        /// <summary>
        /// Nullable so that a NULL date in the view loads as null instead of failing
        /// materialization.
        /// </summary>
        public DateTime? mtLastPriceDate { get; set; }
        public double? mtBonus { get; set; }
        public string mtUnit2 { get; set; }
        public double? mtUnit2Fact { get; set; }
        public string mtUnit3 { get; set; }
        public double? mtUnit3Fact { get; set; }
        public double? mtFlag { get; set; }
        public string mtPos { get; set; }
        public string mtDim { get; set; }
        public double? mtDefUnitFact { get; set; }
        public string mtDefUnitName { get; set; }
        public int? mtDefUnit { get; set; }
        public bool? mtExpireFlag { get; set; }
        public bool? mtProductionFlag { get; set; }
        public bool? mtUnit2FactFlag { get; set; }
        public bool? mtUnit3FactFlag { get; set; }
        public string mtBarCode2 { get; set; }
        public string mtBarCode3 { get; set; }
        public bool? mtSNFlag { get; set; }
        public bool? mtForceInSN { get; set; }
        public bool? mtForceOutSN { get; set; }
        public double? mtVat { get; set; }
        public string mtColor { get; set; }
        public string mtProvenance { get; set; }
        public string mtQuality { get; set; }
        public string mtModel { get; set; }
        /// <summary>
        /// Breaks the mt prefix but is still bound by its exact name, so the view must expose a
        /// column called brBranchMask.
        /// </summary>
        public long? brBranchMask { get; set; }
        /// <summary>
        /// Likewise bound by its exact name, with no prefix.
        /// </summary>
        public bool? IsIntegerQuantity { get; set; }
        public bool? mtDisableLastPrice { get; set; }
        public double? mtLastPriceCurVal { get; set; }
        public bool? mtHasSegments { get; set; }
        public Guid? mtParent { get; set; }
        public string mtCompositionName { get; set; }
        public string mtCompositionLatinName { get; set; }
    }

}
