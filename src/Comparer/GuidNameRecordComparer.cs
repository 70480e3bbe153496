/*
 * Treats two GuidNameRecord values as equal when their GUID fields match, ignoring every other
 * field; the hash uses that GUID alone.
 */
using Valvovo.PosSmartDeviceSpecialOffers.DAL.Record;
using System.Collections.Generic;

namespace Valvovo.PosSmartDeviceSpecialOffers.Comparer
{
  public class GuidNameRecordComparer : IEqualityComparer<GuidNameRecord>
  {
    public bool Equals(GuidNameRecord x, GuidNameRecord y)
    {
      return x.GUID == y.GUID;
    }

    public int GetHashCode(GuidNameRecord obj)
    {
      return obj.GUID.GetHashCode();
    }
  }
}
