/*
 * Wraps an ObservableCollection so that a property change on any element also raises
 * CollectionChanged, as a Reset. Each constructor hooks items into ItemPropertyChanged, and the
 * collection's own CollectionChanged handler then subscribes items as they are added and
 * unsubscribes them as they are removed.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections;

namespace BriteTra.MxdInfo
{
    public class TrulyObservableCollection<T> : ObservableCollection<T>
     where T : INotifyPropertyChanged
    {
        public TrulyObservableCollection()
            : base()
        {
            // Only items added later are hooked, through the CollectionChanged handler; the
            // collection starts empty.
            CollectionChanged += new NotifyCollectionChangedEventHandler(TrulyObservableCollection_CollectionChanged);
        }

        public TrulyObservableCollection(List<T> list)
            : base(list)
        {
            // Items passed in do not raise CollectionChanged when the base constructor copies
            // them, so they must be subscribed here.
            foreach (var item in list)
                item.PropertyChanged += new PropertyChangedEventHandler(this.ItemPropertyChanged);
            CollectionChanged += new NotifyCollectionChangedEventHandler(TrulyObservableCollection_CollectionChanged);
        }

        void TrulyObservableCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The Reset raised by ItemPropertyChanged arrives here with NewItems and OldItems both
            // null, so it changes no subscriptions.
            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems as IList)
                {
                    (item as INotifyPropertyChanged).PropertyChanged += new PropertyChangedEventHandler(this.ItemPropertyChanged);
                }
            }

            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems as IList)
                {
                    (item as INotifyPropertyChanged).PropertyChanged -= new PropertyChangedEventHandler(this.ItemPropertyChanged);
                }
            }
        }

        public virtual void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reset carries no item or index, so listeners must re-read the whole collection after
            // any single property change.
            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            OnCollectionChanged(args);
        }
    }
}
