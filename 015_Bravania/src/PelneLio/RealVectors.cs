using System;

namespace PelneLio
{
    /// <summary>
    /// Represents a collection of vectors of same dimensions stored
    /// one after another in an own real array; it is also a mesh of points.
    /// </summary>
    [Serializable]
    public sealed class RealVectors : RealVectorCollection, IRealMesh, ICloneable
    {
        /// <summary>
        /// The array of all vectors, the i-th vector starting at i*Dimension.
        /// </summary>
        private RealArray entries;
        /// <summary>
        /// Creates a collection of zero vectors.
        /// </summary>
        public RealVectors(int dimension, int count)
            : this(new DoubleArray(dimension * count), dimension, count)
        {
        }
        /// <summary>
        /// Creates a collection over a given array of vectors.
        /// </summary>
        public RealVectors(RealArray entries, int dimension, int count)
            : base(dimension, count)
        {
            this.entries = entries;
        }
        /// <summary>
        /// Gets the array of all vectors.
        /// </summary>
        public RealArray Body
        {
            get
            {
                return entries;
            }
        }
        /// <summary>
        /// Creates a new collection of the vectors at the given indexes.
        /// </summary>
        public RealVectors Vectors(IIndexer indexer)
        {
            int dim = Dimension, n = indexer.Length;
            RealArray result = entries.NewArray(n * dim);
            for (int i = 0; i < n; i++)
                result.Assign(i * dim, 1, entries, Pos(indexer[i], 0), 1, dim);
            return new RealVectors(result, dim, n);
        }

        public override RealVector Vector(int i)
        {
            return new RealVector(entries, Pos(i, 0), 1, Dimension);
        }

        public override RealVector Component(int j)
        {
            return new RealVector(entries, Pos(0, j), Dimension, Count);
        }

        public override RealPointer Pointer(int i)
        {
            return new RealPointer(entries, Pos(i, 0), 1);
        }

        public override double this[int i, int j]
        {
            get
            {
                return entries[Pos(i, j)];
            }
            set
            {
                entries[Pos(i, j)] = value;
            }
        }

        public override double Add(int i, int j, double val)
        {
            return entries.Add(Pos(i, j), val);
        }

        public override double Mul(int i, int j, double val)
        {
            return entries.Mul(Pos(i, j), val);
        }

        public override int Pos(int i, int j)
        {
            return i * Dimension + j;
        }

        #region IRealMesh Members
        public double Epsilon
        {
            get
            {
                return entries.Epsilon;
            }
        }

        public void AssignTo(int i, double[] vector, int pos)
        {
            VectorAlgebra.Assign(vector, pos, 1, entries, Pos(i, 0), 1, Dimension);
        }

        public double SquaredDistance(int i, double[] vector, int pos)
        {
            return entries.SquaredDistance(Pos(i, 0), vector, pos, Dimension);
        }

        public void Difference(int i, double[] vector, int pos, double[] result, int resultPos)
        {
            entries.Difference(Pos(i, 0), vector, pos, result, resultPos, Dimension);
        }
        #endregion

        public object Clone()
        {
            return new RealVectors((RealArray)entries.Clone(), Dimension, Count);
        }
    }
}
