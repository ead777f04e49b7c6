using System;
namespace PelneLio
{
    /// <summary>
    /// Provides an indexed external array of floating data.
    /// </summary>
    [Serializable]
    public sealed class RealIndexedData : IRealData, IRealArray
    {
        /// <summary>
        /// Represented data body
        /// </summary>
        IRealData data;
        /// <summary>
        /// Indexer, whose indexes reference to the data
        /// </summary>
        IIndexer indexer;
        /// <summary>
        /// Creates a new indexed data
        /// </summary>
        /// <param name="data">Data body</param>
        /// <param name="indexer">Indexer, whose indexes reference to the data</param>
        public RealIndexedData(IRealData data, IIndexer indexer)
        {
            this.data = data;
            this.indexer = indexer;
        }
        #region IRealData Members

        public double Add(int i, double val)
        {
            // i is translated through the indexer. Duplicate indexes reach the same element, so
            // repeated adds accumulate there.
            return data.Add(indexer[i], val);
        }

        public double Mul(int i, double val)
        {
            return data.Mul(indexer[i], val);
        }

        #endregion
        #region IRealArray Members

        public double this[int i]
        {
            get
            {
                return data[indexer[i]];
            }
            // The data must also implement IRealArray, or the cast throws.
            set
            {
                ((IRealArray)data)[indexer[i]] = value;
            }
        }

        /// <summary>
        /// The length is the number of indexes, not the size of the data.
        /// </summary>
        public int Length
        {
            get { return indexer.Length; }
        }

        #endregion
    }
}
