/*
 * Holds indices in a plain int array, the type Indexer.NewIndexer picks when maxVal is at least
 * ushort.MaxValue. Values pass through unchanged in both directions. Resize swaps in a new array,
 * and ComponentIndexer returns a read-only view over the current array.
 */
using System;

namespace PelneLio {
    [Serializable]
    public sealed class Int32Indexer: Indexer {
        int[] indexer;

        public Int32Indexer(int length) : this(new int[length]) { }
 
        #region Constructor
 
        /// <summary>
        /// The array is kept by reference, so writes through this indexer and through the caller's
        /// array are seen by each other.
        /// </summary>
        public Int32Indexer(int[] indexer) { this.indexer = indexer; }
 
        #endregion
 
        #region Indexer Members
 
        public override int this[int i] {
            get { return indexer[i]; }
            set { indexer[i] = value; }
        }
 
        #endregion
         
        public override int Length  { get { return indexer.Length; } }

        public override object Clone()
        { return new Int32Indexer((int[]) indexer.Clone()); }

        public override int MinValue { get { return Int32.MinValue; } }

        public override int MaxValue { get { return Int32.MaxValue; } }

        public override Array Data { get { return indexer; } }
        
        /// <summary>
        /// Copies the leading min(old, new) entries: 5 to 3 keeps the first three, and 3 to 5 adds
        /// two zeros.
        /// </summary>
        public override void Resize(int length) {
            if(length == indexer.Length)
                return;
            int[] dest = new int[length];
            Array.Copy(indexer,dest,Math.Min(indexer.Length,length));
            indexer = dest;
        }
         
        public override Indexer NewIndexer(int length) { return new Int32Indexer(length); }
 
        /// <summary>
        /// The view reads the current array, so a later Resize leaves it on the old one. With
        /// component 1, dimension 3 and stored 4 it yields 1+4*3=13.
        /// </summary>
        public override IIndexer ComponentIndexer(int j, int dimension) { return new InnerIndexer(indexer,j,dimension); }
 
        class InnerIndexer: IIndexer
        {
            int[] parent;
            int component;
            int dimension;
            public InnerIndexer(int[] parent, int component, int dimension) {
                this.parent = parent;
                this.component = component;
                this.dimension = dimension;
            }
            public int this[int i] { get { return component + parent[i]*dimension; } }        
            public int Length { get { return parent.Length; } }
        }
    }
}
