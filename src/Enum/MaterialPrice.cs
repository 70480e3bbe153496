namespace Valvovo.PosSmartDeviceSpecialOffers.Enum
{
    /// <summary>
    /// Bit flags from bit 2 up, so kinds can be joined with |; None is -1, all bits set, and must
    /// not be tested with &amp;.
    /// </summary>
    public enum MaterialPrice
    {
        None = -1,
        Whole=1 << 2,/* این گزینه های پیش فرض هست که قابل تغییر میباشد*/
        Half=1 << 3,
        Export=1<<4,
        Vendor=1 << 5,
        Retail=1 << 6,
        EndUser=1 << 7,
        /// <summary>
        /// Equals 252, bits 2 to 7.
        /// </summary>
        AnyPrice=Whole|Half|Export|Vendor|Retail|EndUser,
    }
}
