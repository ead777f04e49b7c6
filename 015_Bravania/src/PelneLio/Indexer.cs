using System;
using PelneLio;

namespace PelneLio
{
    /// <summary>
    /// Represents an array of indexes for some external array.
    /// </summary>
    [Serializable]
    public abstract class Indexer: IIndexer, ICloneable
    {
        /// <summary>
        /// Creates an indexer with no indexes
        /// </summary>
        protected Indexer() { }
        /// <summary>
        /// Creates a new indexer
        /// </summary>
        /// <param name="minValue">The minimal value of index</param>
        /// <param name="maxValue">The maximal value of index</param>
        /// <param name="length">The length of the indexer</param>
        public static Indexer NewIndexer(int minValue, int maxValue, int length)
        {
            // Picks the narrowest storage holding the whole range. Example: (-5, 100) gives SByte,
            // (-5, 200) gives Int16 because 200 > 127, (-5, 70000) gives Int32.
            if (minValue < 0)
            {
                if (minValue < sbyte.MinValue || maxValue > sbyte.MaxValue)
                {
                    if (minValue < Int16.MinValue || maxValue > Int16.MaxValue)
                    {
                        return new Int32Indexer(length);
                    }
                    return new Int16Indexer(length);
                }
                return new SByteIndexer(length);
            }
            // With no negative index, only maxValue decides.
            return NewIndexer(maxValue, length);
        }
        /// <summary>
        /// Creates a new indexer
        /// </summary>
        /// <param name="maxValue">The maximal value of index</param>
        /// <param name="length">The length of the indexer</param>
        public static Indexer NewIndexer(int maxValue, int length)
        {
            // Example: 200 gives Byte, 300 gives UInt16, 70000 gives Int32.
            if (maxValue > byte.MaxValue)
            {
                if (maxValue > UInt16.MaxValue)
                {
                    return new Int32Indexer(length);
                }
                return new UInt16Indexer(length);
            }
            return new ByteIndexer(length);
        }
        /// <summary>
        /// Creates a new indexer initialized with an integer array
        /// </summary>
        public static implicit operator Indexer(int[] indexer)
        {
            return new Int32Indexer(indexer);
        }
        /// <summary>
        /// Creates a new indexer initialized with a short array
        /// </summary>
        public static implicit operator Indexer(Int16[] indexer)
        {
            return new Int16Indexer(indexer);
        }
        /// <summary>
        /// Creates a new indexer initialized with a ushort array
        /// </summary>
        public static implicit operator Indexer(UInt16[] indexer)
        {
            return new UInt16Indexer(indexer);
        }
        /// <summary>
        /// Creates a new indexer initialized with a byte array
        /// </summary>
        public static implicit operator Indexer(byte[] indexer)
        {
            return new ByteIndexer(indexer);
        }
        /// <summary>
        /// Creates a new indexer initialized with a signed byte array
        /// </summary>
        public static implicit operator Indexer(sbyte[] indexer)
        {
            return new SByteIndexer(indexer);
        }

        #region IIndexer Members
        /// <summary>
        /// Gets or sets the value of i-th index
        /// </summary>
        /// <param name="i">Index number</param>
        /// <returns>Value of the i-th index</returns>
        public abstract int this[int i] { get; set; }

        /// <summary>
        /// Gets the length (number of indexes) of the indexer
        /// </summary>
        public abstract int Length { get; }
        #endregion

        #region ICloneable Members
        /// <summary>
        /// Creates a copy of the indexer.
        /// </summary>
        public abstract object Clone();
        #endregion
        /// <summary>
        /// The minimally supported value of index
        /// on replacement of the indexer.
        /// </summary>
        public abstract int MinValue
        {
            get;
        }
        /// <summary>
        /// The maximally supported value of index
        /// on replacement of the indexer.
        /// </summary>
        public abstract int MaxValue
        {
            get;
        }
        /// <summary>
        /// Gets the underlying array of indexes.
        /// </summary>
        public abstract System.Array Data
        {
            get;
        }
        /// <summary>
        /// Resizes the length of indexer.
        /// </summary>
        /// <param name="length">New length.</param>
        public abstract void Resize(int length);
        /// <summary>
        /// Creates new indexer of the same kind.
        /// </summary>
        public abstract Indexer NewIndexer(int length);
        /// <summary>
        /// Clears the indexer.
        /// </summary>
        public void Clear()
        {
            // Sets the first Length indexes to zero. The length is kept.
            Array.Clear(Data, 0, Length);
        }

        /// <summary>
        /// Copies the indexer.
        /// </summary>
        public Indexer Copy(int minValue, int maxValue, int length)
        {
            // The union of the current and requested ranges keeps every existing index
            // representable in the new storage. Array.Copy converts the element type when the
            // kinds differ.
            Indexer newIndexer = Indexer.NewIndexer(Math.Min(MinValue, minValue), 
                Math.Max(MaxValue, maxValue), length);
            // A shorter length truncates. A longer one leaves the extra indexes at zero.
            Array.Copy(Data, 0, newIndexer.Data, 0, Math.Min(Length, length));
            return newIndexer;
        }
        /// <summary>
        /// Returns an indexer representing <c>j</c>-th component 
        /// of a multidimensional dataset with multiplicity <c>dimension</c>
        /// </summary>
        /// <param name="j">Component number</param>
        /// <param name="dimension">The multiplicity of the multidimensional dataset</param>
        public virtual IIndexer ComponentIndexer(int j, int dimension)
        {
            // The returned indexer reads through this indexer, so later changes and resizes are
            // seen.
            return new InnerIndexer(this, j, dimension);
        }

        /// <summary>
        /// Provides an indexer consisting of indexes of a given indexer multiplied by a factor and shifted.
        /// </summary>
        private class InnerIndexer : IIndexer
        {
            private Indexer parent;
            private int component;
            private int dimension;
            public InnerIndexer(Indexer parent, int component, int dimension)
            {
                this.parent = parent;
                this.component = component;
                this.dimension = dimension;
            }
            public int this[int i]
            {
                get
                {
                    // Example: dimension 3, component 1, parent index 4 gives position 13.
                    return component + parent[i] * dimension;
                }
            }
            public int Length
            {
                get { return parent.Length; }
            }
        }

    }
}
