using System;
using System.Collections;

namespace PelneLio
{
    /// <summary>
    /// Represents a collection of vectors of same 
    /// dimensions and provides list of methods which 
    /// can be applied to all vectors of the collection.
    /// </summary>
    [Serializable]
    public abstract class RealVectorCollection : IRealVectorCollection, IEnumerable, IRealTable
    {
        /// <summary>
        /// The dimension of all vectors
        /// </summary>
        private int dimension;
        /// <summary>
        /// The count (number) of vectors
        /// </summary>
        private int count;
        /// <summary>
        /// Creates a new vector collection of given dimensions
        /// </summary>
        /// <param name="dimension">Dimension of vectors</param>
        /// <param name="count">Count (number) of vectors</param>
        protected RealVectorCollection(int dimension, int count)
        {
            // Fields are set before validation. A negative dimension is reported before a negative
            // count. Zero is allowed for both.
            this.dimension = dimension;
            this.count = count;

            string msg = dimension < 0 ? "Negative dimension of vectors requested" :
                count < 0 ? "Negative number of vectors requested" : null;

            if (msg != null) throw new ArgumentException(msg);
        }
        #region IRealVectorCollection Members
        /// <summary>
        /// Gets the dimension of all vectors of the collection.
        /// </summary>
        public int Dimension
        {
            get
            {
                return dimension;
            }
        }
        /// <summary>
        /// Gets count (number) of all vectors of the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return count;
            }
        }
        /// <summary>
        /// Gets the dimension of all vectors of the collection.
        /// </summary>
        public int NColumns
        {
            get
            {
                return dimension;
            }
        }
        /// <summary>
        /// Gets the count (number) of all vectors of the collection.
        /// </summary>
        public int NRows
        {
            get
            {
                return count;
            }
        }
        /// <summary>
        /// Gets the i-th vector of the collection.
        /// </summary>
        public abstract RealVector Vector(int i);
        /// <summary>
        /// Gets the j-th component vector of the collection.
        /// </summary>
        public abstract RealVector Component(int j);
        /// <summary>
        /// Gets pointer to data of given vector at given index.
        /// </summary>
        public abstract RealPointer Pointer(int i);
        /// <summary>
        /// Ensures that count of vectors is not less than specified
        /// </summary>
        public void EnsureCount(int count)
        {
            // Only a smaller count fails. Having more vectors than requested is accepted.
            if (this.count < count) 
                throw new ArgumentException("Vectors count is less than " + count);
        }
        /// <summary>
        /// Ensures that dimension of vectors is not less than specified
        /// </summary>
        public void EnsureDimension(int dimension)
        {
            // Only a smaller dimension fails.
            if (this.dimension < dimension) 
                throw new ArgumentException("Vectors dimension is less than " + dimension);
        }
        #endregion

        #region Indexation
        /// <summary>
        /// Gets or sets component of some vector at given index.
        /// </summary>
        public abstract double this[int i,int j]
        {
            get; set;
        }
        /// <summary>
        /// Adds value to component of some vector at given index.
        /// </summary>
        public abstract double Add(int i, int j, double val);
        /// <summary>
        /// Multiplies by value a component of some vector at given index.
        /// </summary>
        public abstract double Mul(int i, int j, double val);
        /// <summary>
        /// Calculates position of value of given vector at given index.
        /// </summary>
        public abstract int Pos(int i, int j);
        #endregion

        #region Enumerator
        /// <summary>
        /// Internal implementation of IEnumerator
        /// </summary>
        private class Enumerator: IEnumerator
        {
            /// <summary>
            /// Parent vector collection.
            /// </summary>
            private RealVectorCollection vectors;
            /// <summary>
            /// Current vector
            /// </summary>
            private RealVector currentVector = null;
            /// <summary>
            /// Index of the current vector
            /// </summary>
            private int i = -1;
            /// <summary>
            /// Constructs a new enumerator
            /// </summary>
            /// <param name="vectors">Parent vector collection</param>
            public Enumerator(RealVectorCollection vectors)
            {
                this.vectors = vectors;
            }
            /// <summary>
            /// Resets the list of vectors.
            /// </summary>
            public void Reset()
            {
                i = -1;
            }
            /// <summary>
            /// Gets current vector
            /// </summary>
            public object Current
            {
                get
                {
                    // Current throws before the first MoveNext and after the last.
                    if (i == -1 || i == vectors.Count) throw new InvalidOperationException("No vector was selected");
                    // The first access calls Vector(i). Later accesses move the previous vector to
                    // Pos(i, 0) through MoveOrigin, even when repeated for the same i.
                    currentVector = currentVector == null ? vectors.Vector(i) : currentVector.MoveOrigin(vectors.Pos(i,0));
                    return currentVector;
                }
            }
            /// <summary>
            /// Seeks for next vector.
            /// </summary>
            public bool MoveNext()
            {
                int n = vectors.Count;
                // i stops at Count, so MoveNext stays false after the end and does not keep
                // incrementing. Example: with Count 2, i goes -1, 0, 1, 2, then stays at 2.
                return i < n && ++i < n;
            }
        }
        /// <summary>
        /// Returns an enumerator that can iterate through the vectors of irregural vector collection.
        /// </summary>
        /// <returns>An <see cref="IEnumerator"/> for the collection.</returns>
        public IEnumerator GetEnumerator()
        {
            // Each call gets a fresh enumerator at position -1.
            return new Enumerator(this);
        }
        #endregion

    }
}
