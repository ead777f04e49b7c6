using System;
using System.Collections;
using System.Collections.Generic;

namespace MetadataEditor.Common.AL.Data {
    /// <summary>
    /// A metadata part that is a list of parts (the repeated elements that a collection panel edits one by one).
    /// </summary>
    [Serializable()]
    public class ListableAbstractData : AbstractData, IList {
        private readonly List<object> _items = new List<object>();

        public int Count {
            get { return _items.Count; }
        }

        public object this[int index] {
            get { return _items[index]; }
            set { _items[index] = value; }
        }

        public int Add(object value) {
            _items.Add(value);
            return _items.Count - 1;
        }

        public void Clear() {
            _items.Clear();
        }

        public bool Contains(object value) {
            return _items.Contains(value);
        }

        public int IndexOf(object value) {
            return _items.IndexOf(value);
        }

        public void Insert(int index, object value) {
            _items.Insert(index, value);
        }

        public void Remove(object value) {
            _items.Remove(value);
        }

        public void RemoveAt(int index) {
            _items.RemoveAt(index);
        }

        public IEnumerator GetEnumerator() {
            return _items.GetEnumerator();
        }

        bool IList.IsFixedSize {
            get { return false; }
        }

        bool IList.IsReadOnly {
            get { return false; }
        }

        bool ICollection.IsSynchronized {
            get { return false; }
        }

        object ICollection.SyncRoot {
            get { return this; }
        }

        void ICollection.CopyTo(Array array, int index) {
            ((ICollection)_items).CopyTo(array, index);
        }
    }
}
