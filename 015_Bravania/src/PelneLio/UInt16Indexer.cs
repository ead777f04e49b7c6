using System;

namespace PelneLio
{
    /// <summary>
    /// Represents an UInt16 array of indexes for some external array.
    /// </summary>
    [Serializable]
    public sealed class UInt16Indexer : Indexer
    {
        /// <summary>
        /// The indexer' data
        /// </summary>
        ushort[] indexer;
        /// <summary>
        /// Creates a new indexer with given length
        /// </summary>
        /// <param name="length">The length of the indexer</param>
        public UInt16Indexer(int length)
            : this(new ushort[length])
        { }
        /// <summary>
        /// Creates a new indexer initialized with an array
        /// </summary>
        public UInt16Indexer(ushort[] indexer)
        {
            // The array is kept by reference. Changes through either the array or the indexer are
            // shared.
            this.indexer = indexer;
        }
        #region IIndexer Members
        /// <summary>
        /// The value of i-th index
        /// </summary>
        /// <param name="i">Index number</param>
        /// <returns>Value of the i-th index</returns>
        public override int this[int i]
        {
            get
            {
                return indexer[i];
            }
            set
            {
                // In an unchecked context an out-of-range value wraps. Example: 65536 stores 0 and
                // -1 stores 65535.
                indexer[i] = (ushort)value;
            }
        }

        /// <summary>
        /// Length (number of indexes) of the indexer
        /// </summary>
        public override int Length
        {
            get
            {
                return indexer.Length;
            }
        }

        #endregion
        #region ICloneable Members
        /// <summary>
        /// Creates a copy of the indexer.
        /// </summary>
        public override object Clone()
        {
            // The clone copies the array, so it does not share storage with the original.
            return new UInt16Indexer((ushort[])indexer.Clone());
        }
        #endregion

        #region Indexer overrides
        public override int MinValue
        {
            get { return ushort.MinValue; }
        }

        public override int MaxValue
        {
            get { return ushort.MaxValue; }
        }

        public override Array Data
        {
            get { return indexer; }
        }


        public override void Resize(int length)
        {
            // Equal length keeps the current array. Otherwise a new one is made, zero-padded or
            // truncated.
            if (length == indexer.Length) return;

            ushort[] newIndexer = new ushort[length];
            Array.Copy(indexer, newIndexer, Math.Min(indexer.Length, length));
            indexer = newIndexer;
        }

        public override Indexer NewIndexer(int length)
        {
            return new UInt16Indexer(length);
        }

        /// <summary>
        /// Provides an indexer consisting of indexes of a given indexer multiplied by a factor and shifted.
        /// </summary>
        private class InnerIndexer: IIndexer
        {
            /// <summary>
            /// Holds the array itself, not the indexer, so it keeps the old values after Resize
            /// replaces the array.
            /// </summary>
            private ushort[] parent;
            private int component;
            private int dimension;
            public InnerIndexer(ushort[] parent, int component, int dimension)
            {
                this.parent = parent;
                this.component = component;
                this.dimension = dimension;
            }
            public int this[int i]
            {
                get
                {
                    // Example: dimension 2, component 1, stored index 7 gives position 15.
                    return component + parent[i] * dimension;
                }
            }
            public int Length
            {
                get { return parent.Length; }
            }
        }
        /// <summary>
        /// Overrides the base view so entries are read from the array directly.
        /// </summary>
        public override IIndexer ComponentIndexer(int j, int dimension)
        {
            return new InnerIndexer(indexer, j, dimension);
        }
        #endregion

    }
}
