/*
 * Holds the handlers that a paste operation runs, in a plain list that keeps insertion order and
 * allows the same handler to be added more than once. Every member passes straight through to that
 * list. The only added rule is that Add rejects null, so enumeration never yields a null handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace IxdaVan
{
    /// <summary>
    /// A collection of the layer property handlers used when pasting layer properties.
    /// </summary>
    internal class HandlerCollection : ICollection<LayerPropertiesTool>
    {
        #region Fields

        /// <summary>
        /// Backing list; its order is the order in which handlers are enumerated and therefore
        /// applied or restored.
        /// </summary>
        private readonly List<LayerPropertiesTool> items = new List<LayerPropertiesTool>();

        #endregion

        #region Properties

        public int Count
        {
            get { return items.Count; }
        }

        /// <summary>
        /// Reports writable. Changing the collection while it is being enumerated makes the list
        /// enumerator throw.
        /// </summary>
        bool ICollection<LayerPropertiesTool>.IsReadOnly
        {
            get { return false; }
        }

        #endregion

        #region Methods

        public void Add(LayerPropertiesTool item)
        {
            if (item == null)
                throw new ArgumentNullException(StringLookup.Decrypt("", 61713));

            items.Add(item);
        }

        public void Clear()
        {
            items.Clear();
        }

        public bool Contains(LayerPropertiesTool item)
        {
            return items.Contains(item);
        }

        void ICollection<LayerPropertiesTool>.CopyTo(LayerPropertiesTool[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        public bool Remove(LayerPropertiesTool item)
        {
            return items.Remove(item);
        }

        public IEnumerator<LayerPropertiesTool> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
