/*
 * Row of the gri000 table, identified by its GroupGuid and MatGuid pair together.
 */
using System;

namespace Valvovo.PosSmartDeviceSpecialOffers.Data.Models
{
    public class GroupItem
    {
        public Guid GroupGuid { get; set; }
        public Guid MatGuid { get; set; }
        public byte? ItemType { get; set; }

    }
}
