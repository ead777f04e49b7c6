/*
 * Holds one row's values in order, appended with Add and read or replaced by zero-based index.
 */
using System;
using System.Collections.Generic;

namespace SoldeVik.AttributeInfo.Presenter.Auxiliary
{
    public class RowItem : ICloneable
    {
        private readonly List<object> items;

        // Methods
        public RowItem()
        {
            items = new List<object>();
        }

        /// <summary>
        /// The clone has its own list, so later Add or index writes on either row leave the other
        /// unchanged, while the objects stored in it are shared.
        /// </summary>
        public object Clone()
        {
            RowItem clone = new RowItem();
            for (int i = 0; i < items.Count; i++)
            {
                clone.items.Add(items[i]);
            }
            return clone;
        }

        public void Add(object value)
        {
            items.Add(value);
        }

        public object this[int index]
        {
            // Like List<T>, an index outside 0..Count-1 throws; the setter only replaces existing
            // entries.
            get { return items[index]; }
            set { items[index] = value; }
        }
    }
}
