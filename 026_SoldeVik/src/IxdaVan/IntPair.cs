/*
 * Holds an immutable pair of integers with value equality on both members, a hash that mixes them,
 * and a short text form.
 */
using System.Globalization;

namespace IxdaVan
{
    internal sealed class IntPair
    {
        private readonly int first;
        private readonly int second;

        public int First { get { return first; } }
        public int Second { get { return second; } }

        public IntPair(int first, int second)
        {
            this.first = first;
            this.second = second;
        }

        public bool Equals(IntPair other)
        {
            return other.First == this.First && other.Second == this.Second;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // Because of operator precedence this is First ^ (397 * Second), so First 2 and Second
            // 1 give 2 ^ 397 = 399.
            return this.First ^ 397 * this.Second;
        }

        /// <summary>
        /// Indicates whether the current instance is equal to a specified object.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            return obj is IntPair && Equals((IntPair) obj);
        }

        public override string ToString()
        {
            // A zero Second is left out, so (5, 0) prints "5" and (5, 3) prints "5:3".
            return this.Second == default ? First.ToString(CultureInfo.InvariantCulture) : $"{First}:{Second}";
        }
    }
}
