/*
 * Implicit values start at 0, so NewRecord is the default value.
 */
namespace Valvovo.PosSmartDeviceSpecialOffers.Enum
{
    public enum RecordState
    {
        NewRecord,
        Updated,
        Deleted,
        UnChanged
    }
}
