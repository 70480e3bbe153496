/*
 * Entity for rows of the vwGr view, keyed by grGUID in SODbContext; EF binds each property to the
 * view column of the same name, so renaming one breaks loading.
 */
using System;

namespace Valvovo.PosSmartDeviceSpecialOffers.Data.Models
{
    public class Group
    {
        public Guid grGUID { get; set; }
        public int? grNumber { get; set; }
        public Guid? grParent { get; set; }
        public string grCode { get; set; }
        public string grName { get; set; }
        public string grLatinName { get; set; }
        public string grNotes { get; set; }
        public int? grSecurity { get; set; }
        public long? grBranchMask { get; set; }
        public byte? grKind { get; set; }
    }
}
