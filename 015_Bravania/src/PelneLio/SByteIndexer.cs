using System;

namespace PelneLio {
    /// <summary>
    /// Indexing by sbyte integers
    /// </summary>
    [Serializable]
    public sealed class SByteIndexer: Indexer {
        /// <summary>
        /// Backing array. ComponentIndexer shares it, but Resize replaces it.
        /// </summary>
        sbyte[] indexer;

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="length">size</param>
        public SByteIndexer(int length) : this(new sbyte[length]) { }
 
        #region Constructor
 
        /// <summary>
        /// Construct the indexer on an existing array of sbyte data
        /// </summary>
        /// <param name="indexer">array of index data</param>
        public SByteIndexer(sbyte[] indexer) { this.indexer = indexer; }
 
        #endregion
 
        #region Indexer Members
 
        /// <summary>
        /// Implement from <see cref="Indexer.this"/>
        /// </summary>
        public override int this[int i] {
            get { return indexer[i]; }
            // Narrowing cast: in the default unchecked context values outside -128..127 wrap, so
            // 200 is stored as -56.
            set { indexer[i] = (sbyte) value; }
        }
 
        #endregion
         
        /// <summary>
        /// Access the size of the indexer.
        /// </summary>
        public override int Length  { get { return indexer.Length; } }

        /// <summary>
        /// Clone the indexer
        /// </summary>
        public override object Clone()
        { return new SByteIndexer((sbyte[]) indexer.Clone()); }

        /// <summary>
        /// Access the #minValue of this indexer data.
        /// </summary>
        public override int MinValue { get { return sbyte.MinValue; } }

        /// <summary>
        /// Access the #maxValue of this indexer data.
        /// </summary>
        public override int MaxValue { get { return sbyte.MaxValue; } }

        /// <summary>
        /// The array of indexer data.
        /// </summary>
        public override Array Data { get { return indexer; } }
        
        /// <summary>
        /// Useful internally for indirect sorts (like Array.Sort)
        /// </summary>
        public override void Resize(int length) {
            // Equal length keeps the same array. Otherwise a prefix is copied, growth is
            // zero-filled, and component indexers made earlier keep reading the old array.
            if(length == indexer.Length)
                return;
            sbyte[] dest = new sbyte[length];
            Array.Copy(indexer,dest,Math.Min(indexer.Length,length));
            indexer = dest;
        }
         
        /// <summary>
        /// Create a new indexer of existing type with given size.
        /// </summary>
        public override Indexer NewIndexer(int length) { return new SByteIndexer(length); }
 
        /// <summary>
        /// Implement from <see cref="Indexer.ComponentIndexer"/>
        /// </summary>
        public override IIndexer ComponentIndexer(int j, int dimension) { return new InnerIndexer(indexer,j,dimension); }
 
        class InnerIndexer: IIndexer
        {
            sbyte[] parent;
            int component;
            int dimension;
            public InnerIndexer(sbyte[] parent, int component, int dimension) {
                this.parent = parent;
                this.component = component;
                this.dimension = dimension;
            }
            /// <summary>
            /// Maps i to component + parent[i]·dimension. Example: dimension 3, component 1,
            /// parent[i] = 4 gives 13.
            /// </summary>
            public int this[int i] { get { return component + parent[i]*dimension; } }        
            public int Length { get { return parent.Length; } }
        }
    }
}
