/*
 * Pairs a key object with a display string, comparing items by both parts so that equal pairs hash
 * alike in collections, and copying them field by field.
 */
using System;

namespace SoldeVik.AttributeInfo.Independent.Entities
{
    public class ComboBoxItem : IEquatable<ComboBoxItem>, ICloneable
    {
        #region properties
        
        public object Key { get; set; }

        public string Value { get; set; }

        #endregion

        #region overrides

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // A non-ComboBoxItem becomes null through the cast, which the typed overload then
            // rejects.
            return Equals(obj as ComboBoxItem);
        }

        public bool Equals(ComboBoxItem other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            // object.Equals covers a null Key on either side before deferring to the key's own
            // Equals.
            return Equals(other.Key, Key) && string.Equals(other.Value, Value);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Null parts count as 0, and unchecked lets the multiply wrap; for example, a Key
                // hashing to 1 with a null Value gives 397.
                return ((Key != null ? Key.GetHashCode() : 0) * 397) ^ (Value != null ? Value.GetHashCode() : 0);
            }
        }

        public object Clone()
        {
            // The clone refers to the same Key object rather than a copy of it.
            var clone = new ComboBoxItem { Key = Key, Value = Value };

            return clone;
        }

        #endregion
    }
}
