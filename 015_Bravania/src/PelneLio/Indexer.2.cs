using System;

namespace PelneLio
{
    /// <summary>
    /// The array-indexing framework.
    /// </summary>
    [Serializable]
    public abstract class Indexer: ICloneable
    {       
        /// <summary>
        /// Basic access to indexer
        /// </summary>
        public abstract int this[int i] { get; set; }
         
        /// <summary>
        /// Access the size of the indexer.
        /// </summary>
        public abstract int Length { get; }

        /// <summary>
        /// Clone the indexer
        /// </summary>
        public abstract object Clone();

        /// <summary>
        /// Access the  minimal valid (or tolerable) value in the indexer.
        /// </summary>
        public abstract int MinValue {
            get;
        }
        /// <summary>
        /// Access the  maximal valid (or tolerable) value in the indexer.
        /// </summary>
        public abstract int MaxValue {
            get;
        }
        /// <summary>
        /// The array of indexer data.
        /// </summary>
        public abstract Array Data {
            get;
        }
        
        /// <summary>
        /// Useful internally for indirect sorts (like Array.Sort)
        /// </summary>
        public abstract void Resize(int length);

        /// <summary>
        /// Create indexer of some rich enough type with given size
        /// </summary>
        public static Indexer NewIndexer(int maxVal, int size)
        {
            // Picks the narrowest type whose maximum is strictly above maxVal. For example, maxVal
            // 127 is not below sbyte.MaxValue and so skips SByteIndexer.
            if(maxVal < sbyte.MaxValue) return new SByteIndexer(size);
            if(maxVal < byte.MaxValue)  return new ByteIndexer(size);
            if(maxVal < short.MaxValue) return new Int16Indexer(size);
            if(maxVal < ushort.MaxValue) return new UInt16Indexer(size);
            return new Int32Indexer(size);
        }
         
        /// <summary>
         /// Create a new indexer of existing type with given size.
         /// </summary>
        public abstract Indexer NewIndexer(int length);
 
        /// <summary>
        /// Make kind of a cross-reference to components of
        /// another indexer. This allows to create higher-dimensional
        /// indexers by composition from lower-dimensional ones.
        /// </summary>
        public abstract IIndexer ComponentIndexer(int component, int dimension);
    }
}
