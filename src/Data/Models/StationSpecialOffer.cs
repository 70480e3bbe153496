/*
 * Model linking a special offer to a station. A new link gets a fresh GUID, starts unsynchronized
 * and is marked NewRecord.
 */
using Valvovo.PosSmartDeviceSpecialOffers.Enum;
using System;

namespace Valvovo.PosSmartDeviceSpecialOffers.Data.Models
{
    public class StationSpecialOffer
    {

        public StationSpecialOffer()
        {
            this.GUID = Guid.NewGuid();
            this.IsSynchronized = false;
            RecordState = RecordState.NewRecord;
        }
        public Guid GUID { set; get; }

        public Guid? SpecialOfferGUID { set; get; }

        public Guid? StationGUID { set; get; }

        public bool IsSynchronized { set; get; }

        public SpecialOffer SpecialOffer { set; get; }

        //گروه سوابقی که جدید هست
        public RecordState RecordState { set; get; }
    }
}
