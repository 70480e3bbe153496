namespace Valvovo.PosSmartDeviceSpecialOffers.Enum
{
  /// <summary>
  /// Values start at 1; zero is no valid state.
  /// </summary>
  public enum SpecialOfferState
  {
    Active=1,/////فعال
    Inactive = 2,/////غیرفعال 
    Expire=3,///منقضی شده
    Stop=4///توقف شده
  }
}
