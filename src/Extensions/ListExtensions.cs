/*
 * Copies any sequence into a new ObservableCollection in enumeration order; an empty sequence
 * gives an empty collection, and a null one throws at the foreach.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Valvovo.PosSmartDeviceSpecialOffers.Extensions
{
    public static class ListExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> coll)
        {
            var c = new ObservableCollection<T>();
            foreach (T e in coll) c.Add(e);
            return c;
        }
    }
}
