/*
 * Implicit values start at 0, so Unit1 is the default value.
 */
namespace Valvovo.PosSmartDeviceSpecialOffers.Enum
{
    public enum MaterialUnit
    {
        Unit1,
        Unit2,
        Unit3,
        DefaultUnit,
        AnyUnit
    }
}
