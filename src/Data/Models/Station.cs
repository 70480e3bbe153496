/*
 * Entity for rows of POSSDStation000 keyed by GUID; no relationships are configured for it, so
 * every Guid? property here loads as a plain value.
 */
using System;

namespace Valvovo.PosSmartDeviceSpecialOffers.Data.Models
{
    public class Station
    {
        /// <summary>
        /// Nullable even though GUID, not Number, is the key.
        /// </summary>
        public int? Number { get; set; }
        public Guid GUID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string LatinName { get; set; }
        public int? Security { get; set; }
        public Guid? ShiftControlGUID { get; set; }
        public Guid? ContinuesCashGUID { get; set; }
        public Guid? CentralAccGUID { get; set; }
        public Guid? DebitAccGUID { get; set; }
        public Guid? CreditAccGUID { get; set; }
        public Guid? ExpenseAccGUID { get; set; }
        public Guid? IncomeAccGUID { get; set; }
        public Guid? PurchaseBillTypeGUID { get; set; }
        public Guid? PurchaseReturnBillTypeGUID { get; set; }
        public Guid? SaleBillTypeGUID { get; set; }
        public Guid? SaleReturnBillTypeGUID { get; set; }
        public int? PriceType { get; set; }
        public int? PaymentMethods { get; set; }
        public Guid? DefaultGroupGUID { get; set; }
        public int? DataTransferMode { get; set; }
        public bool? AllowDebitAcc { get; set; }
        public string Address { get; set; }
        public Guid? LocationPictureGUID { get; set; }
        /// <summary>
        /// SalesmanGUID and bForceSalesman are non-nullable, unlike the other columns, so EF throws
        /// when loading a station whose row holds NULL in either column.
        /// </summary>
        public Guid SalesmanGUID { get; set; }
        public bool bForceSalesman { get; set; }
    }
}
