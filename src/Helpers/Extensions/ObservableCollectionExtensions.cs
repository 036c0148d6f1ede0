using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Jetty_Mobile.Helpers.Extensions;

public static class ObservableCollectionExtensions
{
	public static void AppendItems<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
	{
		var baseIdx = collection.Count;
		var newCount = items.Count();
		for (int i = 0; i < newCount; i++)
		{
			collection.Insert(i + baseIdx, items.ElementAt(i));
		}
	}
}
