/*
 * Adds bulk append and in-place sort to ObservableCollection, both built from single Add calls so
 * bound views see each change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Valvovo.PosSmartDeviceSpecialOffers.Extensions
{
    public static class ObservableCollectionExtension
    {
        public static ObservableCollection<T> AddRange<T>(this ObservableCollection<T> c, ObservableCollection<T> coll)
        {
            foreach (T e in coll) c.Add(e);
            return c;
        }
        public static void Sort<TSource, TKey>(this ObservableCollection<TSource> observableCollection, Func<TSource, TKey> keySelector)
        {
            // ToList materializes the sorted copy before Clear, since a lazy OrderBy would
            // otherwise read the emptied collection; equal keys keep their order.
            List<TSource> tempCollection = observableCollection.OrderBy<TSource, TKey>(keySelector).ToList<TSource>();
            observableCollection.Clear();

            foreach (TSource tempItem in tempCollection)
            {
                observableCollection.Add(tempItem);
            }
        }
    }
}
