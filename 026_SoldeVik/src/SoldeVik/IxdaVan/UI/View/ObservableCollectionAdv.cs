/*
 * Extends an observable collection with bulk add, insert and remove operations that change the
 * underlying list directly and then raise a single Reset notification instead of one notification
 * per item. Two events, raised through BeginEdit and EndEdit, let listeners bracket a batch of
 * changes. The class itself never calls either method, so the bracketing is up to callers.
 * Handlers for both events are attached and detached with a lock-free compare-and-swap loop.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Collections.Specialized;

namespace SoldeVik.IxdaVan.UI.View
{
    public class ObservableCollectionAdv<T> : ObservableCollection<T>
	{
		#region Events

		private EventHandler collectionInitializing;

		public event EventHandler CollectionInitializing
		{
			add
			{
				EventHandler h1;
				EventHandler h2 = this.collectionInitializing;

				// Retries until no other thread replaced the delegate between the read and the
				// swap, so a concurrent add or remove is not lost.
				do
				{
					h1 = h2;
					EventHandler h3 = (EventHandler)Delegate.Combine(h1, value);
					h2 = Interlocked.CompareExchange(ref this.collectionInitializing, h3, h1);
				} while (h1 != h2);
			}
			remove
			{
				EventHandler h1;
				EventHandler h2 = this.collectionInitializing;

				do
				{
					h1 = h2;
					EventHandler h3 = (EventHandler)Delegate.Remove(h1, value);
					h2 = Interlocked.CompareExchange(ref this.collectionInitializing, h3, h1);
				} while (h1 != h2);
			}
		}


		private EventHandler collectionInitialized;

		public event EventHandler CollectionInitialized
		{
			add
			{
				EventHandler h1;
				EventHandler h2 = this.collectionInitialized;

				do
				{
					h1 = h2;
					EventHandler h3 = (EventHandler)Delegate.Combine(h1, value);
					h2 = Interlocked.CompareExchange(ref this.collectionInitialized, h3, h1);
				} while (h1 != h2);
			}
			remove
			{
				EventHandler h1;
				EventHandler h2 = this.collectionInitialized;

				do
				{
					h1 = h2;
					EventHandler h3 = (EventHandler)Delegate.Remove(h1, value);
					h2 = Interlocked.CompareExchange(ref this.collectionInitialized, h3, h1);
				} while (h1 != h2);
			}
		}

		#endregion Events

		#region Constructors

		public ObservableCollectionAdv() : base()
		{
		}

		public ObservableCollectionAdv(List<T> list) : base(list)
		{
		}

		public ObservableCollectionAdv(IEnumerable<T> collection) : base(collection)
		{
		}

		#endregion

		internal void BeginEdit()
		{
			// The delegate is copied to a local first, so a handler removed on another thread
			// between the null check and the call cannot lead to calling null.
			var handler = this.collectionInitializing;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		internal void EndEdit()
		{
			var handler = this.collectionInitialized;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		public void RemoveRange(int index, int count)
		{
			// Throws InvalidOperationException if this is called from a CollectionChanged handler
			// while more than one handler is attached. The cast on the next line requires Items to
			// be a List<T>.
			CheckReentrancy();
			((List<T>)Items).RemoveRange(index, count);
			// Editing Items directly skips the base class's per-item notifications, so listeners
			// learn of the change only from what OnReset raises here.
			OnReset();
		}

		public void AddRange(IEnumerable<T> collection)
		{
			CheckReentrancy();
			((List<T>)Items).AddRange(collection);
			OnReset();
		}

		public void InsertRange(int index, IEnumerable<T> collection)
		{
			CheckReentrancy();
			((List<T>)Items).InsertRange(index, collection);
			OnReset();
		}

		private void OnReset()
		{
			// Count is announced because the bulk edit may have changed it without any
			// notification from the base class.
			OnPropertyChanged("Count");
			OnPropertyChanged(global::IxdaVan.StringLookup.Decrypt("1#-+!(", 57575));
			// A Reset carries no item or index details, so listeners must reread the whole
			// collection.
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		protected virtual void OnPropertyChanged(string propertyName)
		{
			this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
		}
	}
}
