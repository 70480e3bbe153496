/*
 * Value pair of an untyped Id and a display name, used for list entries.
 */
using System;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL.Record
{
    public struct IDNameRecord
    {
        public object Id { get; set; }
        public String Name { get; set; }
    }
}
