/*
 * Holds a name and a GUID key that together decide equality, plus a map frame reference that is
 * carried along but ignored by Equals and GetHashCode. The constructors chain down to the
 * two-argument one, so the parameterless constructor gives an empty name and a new random key.
 */
using System;
using System.Diagnostics;

namespace IxdaVan
{
    [DebuggerDisplay("Name = {Name}, Key={Key}")]
    internal class GuidKeyedItem : IEquatable<GuidKeyedItem>
    {
        /// <summary>
        /// Set only from the constructor through the private Key setter, so the key stays fixed for
        /// the object's life.
        /// </summary>
        private Guid key;

        private ESRI.ArcGIS.Carto.IMapFrame mapFrame;

        public GuidKeyedItem()
            : this(string.Empty)
        {
        }

        public GuidKeyedItem(string itemName)
            : this(itemName, Guid.NewGuid())
        {
        }

        private string name = string.Empty;

        public GuidKeyedItem(string itemName, Guid itemKey)
        {
            // A null name is rejected here and in the Name setter, so name is never null.
            if (!((itemName != null)))
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", 58096));
            }

            name = itemName;
            Key = itemKey;
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(StringLookup.Decrypt("", 58860));
                }

                if ((string.Equals(name, value) == false))
                {
                    name = value;
                }
            }
        }

        public Guid Key
        {
            get
            {
                return key;
            }

            private set
            {
                key = value;
            }
        }

        public ESRI.ArcGIS.Carto.IMapFrame MapFrame
        {
            get
            {
                return mapFrame;
            }

            set
            {
                mapFrame = value;
            }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as GuidKeyedItem);
        }

        public override int GetHashCode()
        {
            var val = name ?? string.Empty;
            // XOR of the key and name hashes. Items that are equal share both values, so their
            // hashes match as Equals requires.
            return Key.GetHashCode() ^ val.GetHashCode();
        }

        public virtual bool Equals(GuidKeyedItem other)
        {
            if ((other == null))
                return false;
            // This is a reference check because == is not overloaded for this class. The name
            // comparison after it is ordinal and case-sensitive.
            if ((this == other))
                return true;
            else if (((Key.Equals(other.Key) == true) && (this.name == other.name)))
                return true;
            else
                return false;
        }
    }
}
