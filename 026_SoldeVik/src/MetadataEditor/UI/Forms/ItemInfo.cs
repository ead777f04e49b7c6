/*
 * Holds a required item with an optional group key and name, plus a display name and a type
 * string. Both strings start empty and their setters reject null, so ToString, which returns the
 * name, never yields null.
 */
using System;
using System.Collections.Generic;

namespace MetadataEditor.UI.Forms
{
    public class ItemInfo
    {
        private string _name = string.Empty;
        private string _type = string.Empty;

        /// <exception cref="ArgumentNullException">Item is null.</exception>
        public ItemInfo(object item)
        {
            // A null item is rejected here, and every constructor chains to this one.
            if (item == null)
                throw new ArgumentNullException("item");

            Item = item;
        }

        /// <exception cref="ArgumentNullException">item is null.</exception>
        public ItemInfo(object item, KeyValuePair<object, string>? groupWithName) : this(item)
        {
            // Stays null when the single-argument constructor is used, meaning the item belongs to
            // no group.
            GroupWithName = groupWithName;
        }

        public object Item { get; private set; }

        public KeyValuePair<object, string>? GroupWithName { get; private set; }

        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
        public string Name
        {
            get { return _name; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                _name = value;
            }
        }

        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
        public string Type
        {
            get { return _type; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                _type = value;
            }
        }

        /// <summary>
        /// Returns the display name, so list controls that call ToString show Name.
        /// </summary>
        public override string ToString()
        {
            return _name;
        }
    }
}
