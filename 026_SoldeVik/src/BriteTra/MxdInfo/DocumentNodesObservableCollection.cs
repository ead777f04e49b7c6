/*
 * Observable collection of document nodes that tracks whether any node, at any depth, has had its
 * initial value changed. It subscribes to PropertyChanged on each item, both for the list given to
 * the constructor and for items added later, and unsubscribes from removed items. Every item
 * property change triggers a full recursive rescan, and the result is stored in
 * IsChildrenItemChanged. A change in that flag is raised both as a normal PropertyChanged and
 * through the separate InitialPropertyChanged delegate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BriteTra.MxdInfo
{
    [Serializable]
    public class DocumentNodesObservableCollection : ObservableCollection<DocumentInfoNode>
    {
        private bool _isChildrenItemChanged;

        public DocumentNodesObservableCollection()
        {
            CollectionChanged += DocumentNodes_CollectionChanged;
        }

        /// <summary>
        /// The items copied from the list are hooked here directly, because the CollectionChanged
        /// handler is attached only after the base constructor has copied them.
        /// </summary>
        public DocumentNodesObservableCollection(IList<DocumentInfoNode> list)
            : base(list)
        {
            foreach (var item in list)
                item.PropertyChanged += ItemPropertyChanged;
            CollectionChanged += DocumentNodes_CollectionChanged;
        }

        private void DocumentNodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (var item in e.NewItems)
                {
                    var notifyItem = item as INotifyPropertyChanged;
                    notifyItem.PropertyChanged += ItemPropertyChanged;
                }
            if (e.OldItems != null)
                foreach (var item in e.OldItems)
                {
                    var notifyItem = item as INotifyPropertyChanged;
                    notifyItem.PropertyChanged -= ItemPropertyChanged;
                }
        }

        public virtual void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IsChildrenItemChanged = IsAnyInitialValueChanged(Items);
        }

        /// <summary>
        /// Depth-first search that returns true at the first node whose Value reports
        /// IsFirstValueChanged, checking each node before its Children, and treats a null child
        /// collection as unchanged. For example, if only a grandchild changed, the scan descends
        /// through its parent and returns true there.
        /// </summary>
        private bool IsAnyInitialValueChanged(IEnumerable<DocumentInfoNode> items)
        {
            if (items == null)
                return false;

            foreach (var item in items)
            {
                if (item.Value.IsFirstValueChanged)
                    return true;

                if (IsAnyInitialValueChanged(item.Children))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Wraps a bare property in a new node, which then goes through the base Add, so
        /// CollectionChanged hooks its PropertyChanged.
        /// </summary>
        public void Add(DocumentProperty item)
        {
            Add(new DocumentInfoNode(item));
        }


        [XmlIgnore]
        public bool IsChildrenItemChanged
        {
            get { return _isChildrenItemChanged; }
            set
            {
                if (_isChildrenItemChanged != value)
                {
                    _isChildrenItemChanged = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(IxdaVan.StringLookup.Decrypt("", 62965)));
                    OnInitialPropertyChanged(this, new PropertyChangedEventArgs(IxdaVan.StringLookup.Decrypt("", 62965)));
                }
            }
        }

        [XmlIgnore]
        public PropertyChangedEventHandler InitialPropertyChanged;

        public void OnInitialPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var handler = InitialPropertyChanged;
            if (handler != null)
                handler(sender, e);
        }
    }
}
