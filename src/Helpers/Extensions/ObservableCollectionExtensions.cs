/*
 * Appends each element of a sequence to an ObservableCollection, one Add call apiece, and returns
 * the same collection for chaining; a null sequence adds nothing.
 */
using System.Collections.ObjectModel;

namespace Jetty_Mobile.Helpers.Extensions
{
    public static class ObservableCollectionExtensions
    {
        public static ObservableCollection<T> AppendItems<T>(this ObservableCollection<T> collection, IEnumerable<T> items) where T : class
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    collection.Add(item);
                }
            }

            return collection;
        }
    }
}
