using System;

namespace PelneLio
{
    /// <summary>
    /// Represents an Int16 array of indexes for some external array.
    /// </summary>
    [Serializable]
    public sealed class Int16Indexer : Indexer
    {
        short[] indexer;

        public Int16Indexer(int length)
            : this(new short[length])
        { }

        public Int16Indexer(short[] indexer)
        {
            this.indexer = indexer;
        }

        public override int this[int i]
        {
            get { return indexer[i]; }
            set { indexer[i] = (short)value; }
        }

        public override int Length
        {
            get { return indexer.Length; }
        }

        public override object Clone()
        {
            return new Int16Indexer((short[])indexer.Clone());
        }

        public override int MinValue
        {
            get { return short.MinValue; }
        }

        public override int MaxValue
        {
            get { return short.MaxValue; }
        }

        public override Array Data
        {
            get { return indexer; }
        }

        public override void Resize(int length)
        {
            if (length == indexer.Length) return;
            short[] newIndexer = new short[length];
            Array.Copy(indexer, newIndexer, Math.Min(indexer.Length, length));
            indexer = newIndexer;
        }

        public override Indexer NewIndexer(int length)
        {
            return new Int16Indexer(length);
        }
    }
}
