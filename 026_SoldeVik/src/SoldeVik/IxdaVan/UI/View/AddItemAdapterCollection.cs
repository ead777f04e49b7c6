/*
 * Presents a source sequence with one extra item added before or after it, as a WPF Freezable that
 * can be bound in markup. GetEnumerator yields the extra item first or last, depending on
 * AdditionalItemPosition, with the source items between. Setting Source unhooks the old
 * collection's change events and hooks the new one's. Changes in the source are then relayed
 * through CollectionChanged, with indexes shifted by one when a non-null extra item comes first.
 * Changing AdditionalItem raises its own Add, Replace or Remove notice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View
{
	public class AddItemAdapterCollection : Freezable, IDisposable, IEnumerable, INotifyCollectionChanged
	{
		/// <summary>
		/// Backing delegate for CollectionChanged. OnCollectionChanged reads it into a local once,
		/// so an unsubscribe between the null check and the call can't leave it null.
		/// </summary>
		private NotifyCollectionChangedEventHandler collectionChanged;

		public static readonly DependencyProperty SourceProperty =
			DependencyProperty.Register("Source", typeof(IEnumerable), typeof(AddItemAdapterCollection), new PropertyMetadata(OnSourceChanged));

		public static readonly DependencyProperty AdditionalItemProperty =
			DependencyProperty.Register("AdditionalItem", typeof(object), typeof(AddItemAdapterCollection), new PropertyMetadata(OnAdditionalItemChanged));

		public static readonly DependencyProperty AdditionalItemPositionProperty =
			DependencyProperty.Register("AdditionalItemPosition", typeof(AdditionalItemPosition), typeof(AddItemAdapterCollection), new PropertyMetadata(AdditionalItemPosition.First));

		public event NotifyCollectionChangedEventHandler CollectionChanged
		{
			add
			{
				NotifyCollectionChangedEventHandler originalHandler = this.collectionChanged;
				NotifyCollectionChangedEventHandler handler2;
				NotifyCollectionChangedEventHandler handler3;
				// Lock-free subscribe: build the combined delegate and publish it only if the
				// field still holds the snapshot. If another thread changed the field meanwhile,
				// CompareExchange returns the newer value and the loop retries from it.
				do
				{
					handler3 = originalHandler;
					handler2 = (NotifyCollectionChangedEventHandler)Delegate.Combine(handler3, value);
					originalHandler = System.Threading.Interlocked.CompareExchange<NotifyCollectionChangedEventHandler>(ref this.collectionChanged, handler2, handler3);
				} while (originalHandler != handler3);
			}
			remove
			{
				NotifyCollectionChangedEventHandler originalHandler = this.collectionChanged;
				NotifyCollectionChangedEventHandler handler2;
				NotifyCollectionChangedEventHandler handler3;
				// Same compare-and-retry loop as add, using Delegate.Remove.
				do
				{
					handler3 = originalHandler;
					handler2 = (NotifyCollectionChangedEventHandler)Delegate.Remove(handler3, value);
					originalHandler = System.Threading.Interlocked.CompareExchange<NotifyCollectionChangedEventHandler>(ref this.collectionChanged, handler2, handler3);
				} while (originalHandler != handler3);
			}
		}

		/// <summary>
		/// Dispose(false) returns at once, so the source handler is detached only by an explicit
		/// Dispose.
		/// </summary>
		~AddItemAdapterCollection() 
		{ 
			Dispose(false);
		}

		public IEnumerable Source
		{
			get { return (IEnumerable)GetValue(SourceProperty); }
			set { SetValue(SourceProperty, value); }
		}

		public object AdditionalItem
		{
			get { return GetValue(AdditionalItemProperty); }
			set { SetValue(AdditionalItemProperty, value); }
		}

		public AdditionalItemPosition AdditionalItemPosition
		{
			get { return (AdditionalItemPosition)GetValue(AdditionalItemPositionProperty); }
			set { SetValue(AdditionalItemPositionProperty, value); }
		}

		public IEnumerator GetEnumerator()
		{
			// A null AdditionalItem counts as absent, so nothing extra is yielded.
			if (AdditionalItemPosition == AdditionalItemPosition.First && AdditionalItem != null)
				yield return AdditionalItem;

			if (Source != null)
			{
				foreach (var item in Source)
				{
					yield return item;
				}
			}

			if (AdditionalItemPosition == AdditionalItemPosition.Last && AdditionalItem != null)
				yield return AdditionalItem;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The finalizer path skips the unhooking below; only Dispose() detaches from the
			// source.
			if (!disposing) return;

			var observableCollection = Source as INotifyCollectionChanged;
			if (observableCollection != null)
				observableCollection.CollectionChanged -= OnSourceCollectionChanged;
		}

		protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			var handler = collectionChanged;
			if (handler == null)
				return;
			handler(this, e);
		}

		/// <summary>
		/// Freezable needs this to create the empty instance it fills when cloning.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return new AddItemAdapterCollection();
		}

		private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AddItemAdapterCollection adapterCollection = (AddItemAdapterCollection)d;

			INotifyCollectionChanged oldIncc = e.OldValue as INotifyCollectionChanged;
			if (oldIncc != null)
			{
				oldIncc.CollectionChanged -= adapterCollection.OnSourceCollectionChanged;
			}
			// Each item of the old source is reported as removed, and then each item of the new
			// one as added. A source that doesn't implement INotifyCollectionChanged becomes null
			// here and raises no notices.
			adapterCollection.NotifyItemsChanged(oldIncc as IEnumerable, NotifyCollectionChangedAction.Remove);

			INotifyCollectionChanged newIncc = e.NewValue as INotifyCollectionChanged;
			if (newIncc != null)
			{
				newIncc.CollectionChanged += adapterCollection.OnSourceCollectionChanged;
			}
			adapterCollection.NotifyItemsChanged(newIncc as IEnumerable, NotifyCollectionChangedAction.Add);
		}

		private static void OnAdditionalItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AddItemAdapterCollection adapterCollection = (AddItemAdapterCollection)d;

			// The callback runs after the new value is stored, so this count already includes a
			// new non-null item and excludes a removed one.
			int count = adapterCollection.OfType<object>().Count();
			var position = adapterCollection.AdditionalItemPosition;

			// Example: with position Last and a three-item source, adding an item gives a count of
			// 4 and index 3. Removing it gives a count of 3, and the Remove below reports index 3.
			var addPosition = position == AdditionalItemPosition.First ? 0 : count - 1;
			if ((e.NewValue == null) && (e.OldValue != null))
				adapterCollection.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new[] { e.OldValue }, position == AdditionalItemPosition.First ? 0 : count));
			else if ((e.NewValue != null) && (e.OldValue != null))
				adapterCollection.OnCollectionChanged(new NotifyCollectionChangedEventArgs(
					NotifyCollectionChangedAction.Replace, new[] { e.NewValue }, new[] { e.OldValue }, addPosition));
			else if ((e.NewValue != null) && (e.OldValue == null))
				adapterCollection.OnCollectionChanged(new NotifyCollectionChangedEventArgs(
					NotifyCollectionChangedAction.Add, e.NewValue, addPosition));
		}

		private int GetAdditionalItemsCount()
		{
			return AdditionalItem != null ? 1 : 0;
		}

		private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Example: with a non-null item First, a source Add at index 2 is relayed as Add at
			// index 3. With position Last, indexes pass through unchanged.
			int count = AdditionalItemPosition == AdditionalItemPosition.First ? GetAdditionalItemsCount() : 0;
			int offset = e.NewStartingIndex + count;
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// Only the first item of each source change is forwarded.
					OnCollectionChanged(new NotifyCollectionChangedEventArgs(e.Action, e.NewItems[0], offset));
					break;
				case NotifyCollectionChangedAction.Remove:
					int offsetRemove = count + e.OldStartingIndex;
					OnCollectionChanged(new NotifyCollectionChangedEventArgs(e.Action, e.OldItems[0], offsetRemove));
					break;
				case NotifyCollectionChangedAction.Reset:
					OnCollectionChanged(new NotifyCollectionChangedEventArgs(e.Action));
					break;
				case NotifyCollectionChangedAction.Move:
					int offsetNewItems = count + e.NewStartingIndex;
					OnCollectionChanged(new NotifyCollectionChangedEventArgs(e.Action, e.NewItems[0], offsetNewItems, count + e.OldStartingIndex));
					break;
				// The remaining action, Replace, is reported at the shifted new index.
				default:
					int offsetReplace = count + e.NewStartingIndex;
					OnCollectionChanged(new NotifyCollectionChangedEventArgs(e.Action, e.NewItems[0], e.OldItems[0], offsetReplace));
					break;
			}
		}

		private void NotifyItemsChanged(IEnumerable items, NotifyCollectionChangedAction action)
		{
			if (items == null)
				return;
			// Removals keep reporting the same index, because each removed item shifts the next
			// one into its place. Additions advance the index. Example: adding a two-item source
			// with position First reports Add at 1, then Add at 2.
			int index = AdditionalItemPosition == AdditionalItemPosition.First ? 1 : 0;
			foreach (object item in items)
			{
				OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, item, index));
				if (action != NotifyCollectionChangedAction.Remove)
					index++;
			}
		}
	}
}
