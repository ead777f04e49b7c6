/*
 * Subscribes to each DocumentInfoNode's PropertyChanged, adding and dropping subscriptions through
 * its own CollectionChanged handler as items come and go. On any item property change it rescans
 * the whole node tree, children included, and stores in AreChildItemsChanged whether any node's
 * value reports IsFirstValueChanged. A change of that flag raises PropertyChanged and then
 * InitialPropertyChanged, whose handlers are kept in a non-serialized field and swapped in with a
 * lock-free compare-and-swap loop.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Security.Policy;
using System.Threading;
using System.Xml.Serialization;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools.MxdInfo
{
    // Tracks whether any item's initial value has been changed and raises InitialPropertyChanged when that state changes
    [Serializable]
    public class DocumentNodesObservableCollection : ObservableCollection<DocumentInfoNode>
    {
        private bool _areChildItemsChanged;

        [NonSerialized]
        private PropertyChangedEventHandler InitialPropertyChangedBack;


        public DocumentNodesObservableCollection()
        {
            CollectionChanged += DocumentNodes_CollectionChanged;
        }

        public DocumentNodesObservableCollection(IEnumerable<DocumentInfoNode> list)
            : base(list)
        {
            // The base constructor copies the items without raising CollectionChanged, so the
            // initial items are subscribed here directly.
            foreach (var item in list)
            {
                item.PropertyChanged += ItemPropertyChanged;
            }

            CollectionChanged += DocumentNodes_CollectionChanged;
        }

        private void DocumentNodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (null != e.NewItems)
            {
                foreach (INotifyPropertyChanged item in e.NewItems.OfType<INotifyPropertyChanged>())
                {
                    item.PropertyChanged += ItemPropertyChanged;
                }
            }
            if (null != e.OldItems)
            {
                foreach (INotifyPropertyChanged item in e.OldItems.OfType<INotifyPropertyChanged>())
                {
                    item.PropertyChanged -= ItemPropertyChanged;
                }
            }
        }

        protected virtual void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Rechecks every top-level item and its descendants rather than only the sender, so a
            // value set back anywhere can clear the flag.
            AreChildItemsChanged = IsAnyInitialValueChanged(Items);
        }

        bool IsAnyInitialValueChanged(IEnumerable<DocumentInfoNode> items)
        {
            // Depth-first search that stops at the first changed node; for example, an unchanged
            // node whose child reports IsFirstValueChanged yields true. Null or empty child lists
            // yield false.
            if (items == null || items.Any() == false)
                return false;

            foreach (DocumentInfoNode item in items)
            {
                if (item.Value.IsFirstValueChanged || IsAnyInitialValueChanged(item.Children))
                    return true;
            }

            return false;
        }

        public event PropertyChangedEventHandler InitialPropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler;
                PropertyChangedEventHandler handler2 = this.InitialPropertyChangedBack;
                // If another thread replaced the field between the read and CompareExchange, the
                // returned delegate differs from the expected one and the combine is retried on
                // the fresh list.
                do
                {
                    handler = handler2;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(handler, value);
                    handler2 = Interlocked.CompareExchange(ref this.InitialPropertyChangedBack, value2, handler);
                } while (handler != handler2);
            }
            remove
            {
                PropertyChangedEventHandler handler;
                PropertyChangedEventHandler handler2 = this.InitialPropertyChangedBack;
                do
                {
                    handler = handler2;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(handler, value);
                    handler2 = Interlocked.CompareExchange(ref this.InitialPropertyChangedBack, value2, handler);
                } while (handler != handler2);
            }
        }

        public void Add(DocumentProperty item)
        {
            // base.Add raises CollectionChanged, so the wrapper node is subscribed like any other
            // added item.
            base.Add(new DocumentInfoNode(item));
        }

        [XmlIgnore]
        public bool AreChildItemsChanged
        {
            get { return _areChildItemsChanged; }
            set
            {
                if (_areChildItemsChanged != value)
                {
                    // An empty property name signals that all properties changed. It is raised
                    // before the field is updated, while InitialPropertyChanged fires afterwards
                    // and sees the new value.
                    OnPropertyChanged(new PropertyChangedEventArgs(""));
                    _areChildItemsChanged = value;
                    OnInitialPropertyChanged(new PropertyChangedEventArgs(""));
                }
            }
        }

        protected virtual void OnInitialPropertyChanged(PropertyChangedEventArgs e)
        {
            // Copying the field to a local keeps a concurrent removal from nulling the delegate
            // between the check and the call.
            PropertyChangedEventHandler handler = this.InitialPropertyChangedBack;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
