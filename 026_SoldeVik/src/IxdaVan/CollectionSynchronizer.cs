using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace IxdaVan
{
    /// <summary>
    /// Provides synchronization between two collections.
    /// </summary>
    internal class CollectionSynchronizer : IWeakEventListener
    {
        #region Fields

        private readonly IList _list1;
        private readonly IValueTransformer _transformer;
        private readonly IList _list2;

        private static readonly IValueTransformer defaultTransformer = new IdentityItemConverter();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new <see cref="CollectionSynchronizer"/> instance.
        /// </summary>
        /// <param name="list1">The first collection.</param>
        /// <param name="list2">The second collection.</param>
        /// <param name="transformer">An <see cref="IValueTransformer"/> to use when converting between items 
        /// in the two collections.</param>
        public CollectionSynchronizer(IList list1, IList list2, IValueTransformer transformer)
        {
            _list1 = list1;
            _list2 = list2;
            _transformer = transformer;
        }

        /// <summary>
        /// Initializes a new <see cref="CollectionSynchronizer"/> instance.
        /// </summary>
        /// <param name="list1">The first collection.</param>
        /// <param name="list2">The second collection.</param>
        public CollectionSynchronizer(IList list1, IList list2)
            : this(list1, list2, defaultTransformer)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Starts the synchronization between the two collections.
        /// </summary>
        public void Attach()
        {
            AttachListener(_list1);
            AttachListener(_list2);

            ReplaceContents(_list1, _list2, Map1To2);

            if (!IsSynchronized())
                ReplaceContents(_list2, _list1, Map2To1);
        }

        /// <summary>
        /// Stops the synchronization between the two collections.
        /// </summary>
        public void Detach()
        {
            this.DetachListener(_list1);
            this.DetachListener(_list2);
        }

        #endregion

        #region IWeakEventListener implementation

        /// <summary>
        /// Receives events from the centralized event manager.
        /// </summary>
        /// <param name="managerType">The type of the <see cref="WeakEventManager"/> calling this method.</param>
        /// <param name="sender">Object that originated the event.</param>
        /// <param name="e">Event data.</param>
        /// <returns>
        /// true if the listener handled the event. It is considered an error by the <see cref="WeakEventManager"/> 
        /// handling in WPF to register a listener for an event that the listener does not handle. Regardless, 
        /// the method should return false if it receives an event that it does not recognize or handle.
        /// </returns>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            CollectionChanged(sender as IList, e as NotifyCollectionChangedEventArgs);
            return true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Starts listening for changes to the specified collection.
        /// </summary>
        /// <param name="list">The collection for which to listen.</param>
        protected void AttachListener(IList list)
        {
            var notifyingList = list as INotifyCollectionChanged;
            if (notifyingList != null)
                CollectionChangedEventManager.AddListener(notifyingList, this);
        }

        /// <summary>
        /// Stops listening for changes to the specified collection.
        /// </summary>
        /// <param name="list">The collection for which to listen.</param>
        protected void DetachListener(IList list)
        {
            var notifyingList = list as INotifyCollectionChanged;
            if (notifyingList != null)
                CollectionChangedEventManager.RemoveListener(notifyingList, this);
        }

        private void Add(IList list, NotifyCollectionChangedEventArgs e, Converter<object, object> convert)
        {
            int count = e.NewItems.Count;

            for (int i = 0; i < count; i++)
            {
                int index = e.NewStartingIndex + i;

                if (index > list.Count)
                    list.Add(convert(e.NewItems[i]));
                else
                    list.Insert(index, convert(e.NewItems[i]));
            }
        }

        private void Remove(IList list, NotifyCollectionChangedEventArgs e, Converter<object, object> convert)
        {
            int count = e.OldItems.Count;
            for (int i = 0; i < count; i++)
                list.RemoveAt(e.OldStartingIndex);
        }

        private void Replace(IList list, NotifyCollectionChangedEventArgs e, Converter<object, object> convert)
        {
            this.Remove(list, e, convert);
            this.Add(list, e, convert);
        }

        private void Move(IList list, NotifyCollectionChangedEventArgs e, Converter<object, object> convert)
        {
            this.Remove(list, e, convert);
            this.Add(list, e, convert);
        }

        private void ReplaceContents(IList list1, IList list2, Converter<object, object> convert)
        {
            this.DetachListener(list2);

            list2.Clear();

            foreach (object o in list1)
                list2.Add(convert(o));
            this.AttachListener(list2);
        }

        private bool IsSynchronized()
        {
            return Enumerable.SequenceEqual(_list1.Cast<object>(), _list2.Cast<object>().Select(MapItemsT2ToT1));
        }

        private object MapItemsT2ToT1(object i)
        {
            return Map2To1(i);
        }

        private object Map2To1(object o) { return _transformer != null ? _transformer.Restore(o) : o; }

        private object Map1To2(object o) { return _transformer != null ? _transformer.Transform(o) : o; }

        #endregion

        #region Change handling

        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var list = sender as IList;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.HandleCollectionChange(this.Add, list, e);
                    break;
                case NotifyCollectionChangedAction.Move:
                    this.HandleCollectionChange(this.Move, list, e);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.HandleCollectionChange(this.Remove, list, e);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    this.HandleCollectionChange(this.Replace, list, e);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    this.CopyContents(sender as IList);
                    break;
            }
        }

        private void HandleCollectionChange(
            CollectionChangeHandler handler,
            IList list,
            NotifyCollectionChangedEventArgs e,
            Converter<object, object> convert)
        {
            this.DetachListener(list);
            handler(list, e, convert);
            this.AttachListener(list);
        }

        private void HandleCollectionChange(
            CollectionChangeHandler handler,
            IList list,
            NotifyCollectionChangedEventArgs e)
        {
            if (list == _list1)
                this.HandleCollectionChange(handler, _list2, e, Map1To2);
            else
                this.HandleCollectionChange(handler, _list1, e, Map2To1);
        }

        private void CopyContents(IList list)
        {
            if (list == _list1)
                this.ReplaceContents(_list1, _list2, Map1To2);
            else
                this.ReplaceContents(_list2, _list1, Map2To1);
        }

        private delegate void CollectionChangeHandler(
            IList list,
            NotifyCollectionChangedEventArgs e,
            Converter<object, object> convert);

        #endregion

        #region IdentityItemConverter class

        /// <summary>
        /// An <see cref="IValueTransformer"/> that returns items unchanged.
        /// </summary>
        internal class IdentityItemConverter : IValueTransformer
        {
            public object Transform(object value)
            {
                return value;
            }

            public object Restore(object value)
            {
                return value;
            }
        }

        #endregion
    }
}
