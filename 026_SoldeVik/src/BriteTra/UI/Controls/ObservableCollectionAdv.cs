/*
 * Adds bulk insert and remove to ObservableCollection by editing the backing list directly, then
 * raising a single Reset notification instead of one event per item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Threading;
using IxdaVan;

namespace BriteTra.UI.Controls
{
	// ObservableCollectionAdv Class

	public class ObservableCollectionAdv<T> : ObservableCollection<T>
	{
		public void RemoveRange(int index, int count)
		{
			// CheckReentrancy runs first, so a change made from inside a CollectionChanged handler
			// throws before the list is touched.
			CheckReentrancy();
			(Items as List<T>).RemoveRange(index, count);
			RaiseCollectionReset();
		}

		public void InsertRange(int index, IEnumerable<T> collection)
		{
			CheckReentrancy();
			(Items as List<T>).InsertRange(index, collection);
			RaiseCollectionReset();
		}

		private void RaiseCollectionReset()
		{
			RaisePropertyChanged(StringLookup.Decrypt("QJ2x1bd89", 59392));
			RaisePropertyChanged(StringLookup.Decrypt("QJ2x1bab6", 57575));
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		private void RaisePropertyChanged(string propertyName)
		{
			OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
		}
	}
}
