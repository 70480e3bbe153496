/*
 * Value pair of a Guid and a display name, used as a list entry.
 */
using System;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL.Record
{
    public struct GuidNameRecord
    {
        public Guid GUID { get; set; }
        public String Name { get; set; }
    }
}
