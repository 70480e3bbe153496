using System;

namespace Valvovo.PosSmartDeviceSpecialOffers.DAL.Record
{
    /// <summary>
    /// One choice of a No / Yes list; its position in the list gives its meaning.
    /// </summary>
    public struct YesNo
    {
        public String Name { get; set; }
    }
}
