namespace Valvovo.PosSmartDeviceSpecialOffers.Enum
{
  /// <summary>
  /// None is 0, the default for an unset field.
  /// </summary>
  public enum SpecialOfferType
  {
    None=0,
    Discount=1,
    BOGO=2,///بخر و مفت ببر
    Slides=3,//پرفروشها
    BOGSE=4,
    Bundle=5,
    SXGD=6,
    SGP=7
  }
}
