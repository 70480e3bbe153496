namespace Valvovo.PosSmartDeviceSpecialOffers.Enum
{
  /// <summary>
  /// How the discount amount is read.
  /// </summary>
  public enum DiscountType
  {
    /// <summary>
    /// A fixed amount off, or a fraction of the price.
    /// </summary>
    FixedDiscount, ///مبلغ تخفیف
    PercentageDiscount/// کسر تخفیف
  }
}
