/*
 * Explicit values start at 1, so the default zero names no member.
 */
namespace Valvovo.PosSmartDeviceSpecialOffers.Enum
{
    public enum ItemType
    {
        Group = 1,
        Material = 2,
        Compound = 3
    }
}
