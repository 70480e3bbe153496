/*
 * Treats StationSpecialOffer entries as equal when their StationGUID matches, whatever their other
 * fields hold.
 */
using Valvovo.PosSmartDeviceSpecialOffers.Data.Models;
using System.Collections.Generic;

namespace Valvovo.PosSmartDeviceSpecialOffers.Comparer
{
  public class SpecialOfferStationsComparer : IEqualityComparer<StationSpecialOffer>
  {
    public bool Equals(StationSpecialOffer x, StationSpecialOffer y)
    {
      if (x.StationGUID == y.StationGUID)
        return true;
      else
        return false;
    }

    public int GetHashCode(StationSpecialOffer obj)
    {
      // The hash uses StationGUID only, matching Equals, so equal entries fall into the same hash
      // bucket.
      return obj.StationGUID.GetHashCode();
    }
  }
}
