using System;

namespace PelneLio
{
    /// <summary>
    /// Represents a collection of vectors of same 
    /// dimensions using the external data array.
    /// </summary>
    [Serializable]
    public sealed class RealDataVectors : RealVectorCollection
    {
        /// <summary>
        /// Index of the first component in the external data array
        /// </summary>
        private int startIndex;
        /// <summary>
        /// Distance between adjacent components
        /// in the vector representation
        /// </summary>
        private int componentStep;
        /// <summary>
        /// Distance between sequential vectors
        /// in the vector representation
        /// </summary>
        private int vectorStep;
        /// <summary>
        /// External array representing all vectors.
        /// </summary>
        private IRealData body;
        /// <summary>
        /// Creates a new vector collection over some external real data
        /// </summary>
        /// <param name="body">External data array</param>
        /// <param name="startIndex">Index of the first component in the external array</param>
        /// <param name="componentStep">Distance between adjacent components in the vector representation</param>
        /// <param name="vectorStep">Distance between sequential vectors in the vector representation</param>
        /// <param name="dimension">Dimension of vectors</param>
        /// <param name="count">Count (number) of vectors</param>
        public RealDataVectors(IRealData body, int startIndex, int componentStep,
            int vectorStep, int dimension, int count)
            : base(dimension, count)
        {
            this.body = body;
            this.startIndex = startIndex;
            this.componentStep = componentStep;
            this.vectorStep = vectorStep;
        }
        /// <summary>
        /// Gets index of the first component in the external data array.
        /// </summary>
        public int StartIndex
        {
            get
            {
                return startIndex;
            }
        }
        /// <summary>
        /// Gets distance between sequential vectors
        /// in the vector representation
        /// </summary>
        public int VectorStep
        {
            get
            {
                return vectorStep;
            }
        }
        /// <summary>
        /// Gets distance between adjacent components
        /// in the vector representation
        /// </summary>
        public int ComponentStep
        {
            get
            {
                return componentStep;
            }
        }
        /// <summary>
        /// Gets external data array.
        /// </summary>
        public IRealData Body
        {
            get
            {
                return body;
            }
        }

        /// <summary>
        /// Gets the i-th vector of the collection.
        /// </summary>
        /// <remarks>
        /// Returns new object at every invokation!
        /// </remarks>
        public override RealVector Vector(int i)
        {
            // Components are componentStep apart. The length is Dimension.
            return new RealVector(body, Pos(i,0), componentStep, Dimension);
        }
        /// <summary>
        /// Gets the j-th component vector of the collection.
        /// </summary>
        /// <remarks>
        /// Returns new object at every invokation!
        /// </remarks>
        public override RealVector Component(int j)
        {
            // A component runs across vectors, so its entries are vectorStep apart and there are
            // Count of them.
            return new RealVector(body, Pos(0, j), vectorStep, Count);
        }
        /// <summary>
        /// Gets pointer to data of given vector at given index.
        /// </summary>
        /// <remarks>
        /// Returns new object at every invokation!
        /// </remarks>
        public override RealPointer Pointer(int i)
        {
            return new RealPointer(body, Pos(i, 0), componentStep);
        }
        #region Indexation
        /// <summary>
        /// Gets or sets the component of some vector at given index.
        /// </summary>
        public override double this[int i, int j]
        {
            get
            {
                return body[Pos(i,j)];
            }
            // The body must implement IRealArray, or the cast throws.
            set
            {
                ((IRealArray)body)[Pos(i, j)] = value;
            }
        }
        /// <summary>
        /// Adds value to the component of some vector at given index.
        /// </summary>
        public override double Add(int i, int j, double val)
        {
            // Add and Mul go through IRealData directly and need no IRealArray.
            return body.Add(Pos(i, j), val);
        }
        /// <summary>
        /// Multiplies by value the component of some vector at given index.
        /// </summary>
        public override double Mul(int i, int j, double val)
        {
            return body.Mul(Pos(i, j), val);
        }
        /// <summary>
        /// Calculates position in the external array of component of given
        /// vector at given index.
        /// </summary>
        public override int Pos(int i, int j)
        {
            // No range check on i or j. Example: startIndex 5, vectorStep 10, componentStep 1
            // place (2, 3) at 5 + 20 + 3 = 28. Swapping the two steps changes row-major layout to
            // column-major.
            return startIndex + i * vectorStep + j * componentStep;
        }
        #endregion
    }
}
