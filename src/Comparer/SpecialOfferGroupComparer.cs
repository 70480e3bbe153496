/*
 * Defines SpecialOfferGroup equality by the pair of MatGUID and GroupGUID, so hash-based
 * collections treat entries with the same pair as one entry.
 */
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using System.Collections.Generic;

namespace Valvovo.PosSmartDeviceSpecialOffers.Comparer
{
  public class SpecialOfferGroupComparer : IEqualityComparer<SpecialOfferGroup>
  {
    public bool Equals(SpecialOfferGroup x, SpecialOfferGroup y)
    {
      if (x.MatGUID == y.MatGUID && x.GroupGUID == y.GroupGUID)
        return true;
      else
        return false;
    }

    public int GetHashCode(SpecialOfferGroup obj)
    {
      // XOR is symmetric, so swapped Guid pairs hash alike, but Equals still tells them apart.
      return obj.MatGUID.GetHashCode() ^ obj.GroupGUID.GetHashCode();
    }
  }
}
