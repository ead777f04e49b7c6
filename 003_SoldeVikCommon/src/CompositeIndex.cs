/*
 * A fixed-length key whose instances compare equal slot by slot, for use as a composite key in
 * hashed collections. Values are set through the indexer. GetHashCode returns only the number
 * cached by the last UpdateHashCode call, so the caller must call UpdateHashCode after filling or
 * changing values and before using the key in a dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SoldeVik.Common
{
    public class CompositeIndex<TValue>:IEquatable<CompositeIndex<TValue>>,IEnumerable
    {
        readonly TValue[] _fieldValues;
        private int _hashCode;

        /// <summary>
        /// A count of 0 is allowed and gives an empty key; negative counts throw.
        /// </summary>
        public CompositeIndex(int count)
        {
            if (count < 0) throw new ArgumentOutOfRangeException("count");
            _fieldValues = new TValue[count];
        }

        public TValue this[int index]
        {
            get { return _fieldValues[index]; }
            set { _fieldValues[index] = value; }
        }

         /// <summary>
         /// Alternates between two combining steps by slot position, and null slots are skipped but
         /// still flip the alternation. Example with two values hashing to a and b: the start value
         /// 2 is replaced by a at slot 0, and slot 1 then gives a ^ ~b.
         /// </summary>
         public void UpdateHashCode()
        {
            int hash = _fieldValues.Length.GetHashCode();
            _hashCode = hash;

            bool sign = false;
            foreach (TValue fieldValue in _fieldValues)
            {
                if (null != fieldValue)
                {
                    if (sign)
                        _hashCode ^= ~fieldValue.GetHashCode();
                    else
                        _hashCode ^= _hashCode ^ fieldValue.GetHashCode();
                }
                sign = !sign;
            }
        }

        #region IEnumerable Members
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _fieldValues.GetEnumerator();
        }

        #endregion

        #region IEquatable<CompositeIndex<TValue>> Members

        public override bool Equals(object obj)
        {
            return Equals(obj as CompositeIndex<TValue>);
        }
        
        /// <summary>
        /// Equal keys need the same length and Object.Equals true for each slot, so two nulls in
        /// the same slot match.
        /// </summary>
        public bool Equals(CompositeIndex<TValue> other)
        {
            if(ReferenceEquals(null, other)) return false;
            if(ReferenceEquals(this, other)) return true;
            if(_fieldValues.Length !=other._fieldValues.Length) return false;
            for(int i= 0; i<_fieldValues.Length; i++)
            {
                if(!Equals(_fieldValues[i],other._fieldValues[i]))
                    return false;
            }
            return true;
        }

        #endregion

        public override int GetHashCode()
        {
           return _hashCode;
        }
    }
}
