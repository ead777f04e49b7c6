using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

namespace App.Documents
{
    /// <summary>
    /// Represents a strongly typed collection of <see cref="T:App.Documents.FrameKey"/> objects
    /// that can be referenced by their <see cref="T:System.Guid"/> key or by index.
    /// </summary>
    [DebuggerDisplay("Count = {Count}")]
    internal class LayoutItemCollection : KeyedCollection<Guid, FrameKey>, IGuidKeyCollection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:App.Documents.LayoutItemCollection"/> class.
        /// </summary>
        public LayoutItemCollection()
            : base(EqualityComparer<Guid>.Default)
        {
        }

        /// <summary>
        /// Extract the key from the specified element.
        /// </summary>
        /// <param name="item">The <see cref="T:App.Documents.LayoutItemCollection"/> element from which to extract the key.</param>
        /// <returns>
        /// The key for the specified element.
        /// </returns>
        protected override Guid GetKeyForItem(FrameKey item)
        {
            // Keys must be unique. Adding a second item with the same Guid throws
            // ArgumentException.
            return item.Key;
        }

        /// <summary>
        /// Returns the default value instead of throwing when the key is absent.
        /// </summary>
        public FrameKey GetItemByGuid(Guid key)
        {
            FrameKey item;
            this.Dictionary.TryGetValue(key, out item);
            return item;
        }

        /// <summary>
        /// Moves the item at the specified index to a new location in the collection.
        /// </summary>
        public void MoveItem(int oldIndex, int newIndex)
        {
            FrameKey item = base[oldIndex];

            base.RemoveItem(oldIndex);
            base.InsertItem(newIndex, item);
        }
        
        #region IGuidKeyCollection Members

        /// <summary>
        /// Tests and removes by key, not by item. Remove returns false when the key is absent.
        /// </summary>
        bool IGuidKeyCollection.Contains(Guid focusMapID)
        {
            return base.Contains(focusMapID);
        }

        bool IGuidKeyCollection.Remove(Guid focusMapID)
        {
            return base.Remove(focusMapID);
        }

        #endregion
    }
}
