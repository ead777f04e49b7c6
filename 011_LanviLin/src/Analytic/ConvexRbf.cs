using System;

using PelneLio;

namespace LanviLin.Analytic
{
    /// <summary>
    /// An RBF that is a convex combination of other RBFs;
    /// </summary>
    [Serializable]
    public sealed class ConvexRbf : Rbf
    {
        private Rbf[] radials;
        private double[] weights;
        private int count;
        private int order;
        /// <summary>
        /// Constructs a new convex combination RBF.
        /// </summary>
        /// <param name="radials">The RBFs to be combined.</param>
        /// <param name="weights">The convex combination weights.</param>
        public ConvexRbf(Rbf[] radials, RealPointer weights)
            : this(radials, weights, radials.Length) { }
        /// <summary>
        /// Constructs a new convex combination RBF.
        /// </summary>
        /// <param name="radials">The RBFs to be combined.</param>
        /// <param name="weights">The convex combination weights.</param>
        /// <param name="count">The number of RBF in the array.</param>
        public ConvexRbf(Rbf[] radials, RealPointer weights, int count)
        {
            // The arrays are sized for all inputs, but only the first count entries are filled,
            // since zero weights are dropped.
            this.radials = new Rbf[count];
            this.weights = new double[count];
            double w, wsum = 0.0;
            Rbf radial;
            for (int n = 0; n < count; n++)
            {
                w = weights.Value;
                // Negative weights are rejected. Zero weights are skipped below but still advance
                // the pointer, so weights stay aligned with radials.
                if (w < 0.0) throw new ArgumentException("Nonpositive weight found");
                if (w != 0.0)
                {
                    radial = radials[n];
                    // The order is the largest among the members with nonzero weight.
                    order = Math.Max(order, radial.Order);
                    this.radials[this.count] = radial;
                    this.weights[this.count++] = w;
                    wsum += w;
                }
                weights.Next();
            }
            // This is also thrown when count is zero.
            if (this.count == 0) throw new ArgumentException("Zero sum of weights!");
            // The weights are normalised to sum to one. For example, (2, 0, 6) keeps two members
            // with weights 0.25 and 0.75.
            VectorAlgebra.Mul(this.weights, 0, 1, 1.0 / wsum, this.count);
        }

        /// <summary>
        /// The total number of RBFs in the combination after simplification.
        /// <remarks>Zero weighted RBF are simplified ommitted.</remarks>
        /// </summary>
        public int Count
        {
            get { return count; }
        }
        /// <summary>
        /// Returns the k-th RBF of the linear combination.
        /// </summary>
        /// <param name="i">The pair index.</param>
        public Rbf Radial(int i)
        {
            return radials[i];
        }
        /// <summary>
        /// Returns the k-th weight coefficient of the linear combination.
        /// </summary>
        /// <param name="i">The weight index.</param>
        public double Weight(int i)
        {
            return weights[i];
        }

        /// <summary>
        /// The Hilbert space order of the RBF.
        /// </summary>
        public override int Order
        {
            get { return order; }
        }
        /// <summary>
        /// Evaluates the radial basis function at the squared distance given.
        /// </summary>
        /// <param name="squaredDistance">The squared distance.</param>
        public override double Value(double squaredDistance)
        {
            double sum = 0.0;
            for (int i = 0; i < count; i++)
                sum += weights[i] * radials[i].Value(squaredDistance);
            return sum;
        }
        /// <summary>
        /// Evaluates the radial basis function depending on the distance.
        /// </summary>
        /// <param name="t">The norm represented by a single variable <b>t</b>.</param>
        public override double GenericFirstDerivative(double t)
        {
            double sum = 0.0;
            for (int i = 0; i < count; i++)
                sum += weights[i] * radials[i].GenericFirstDerivative(t);
            return sum;
        }
        /// <summary>
        /// Evaluates the radial basis function depending on the distance.
        /// </summary>
        /// <param name="t">The norm represented by a single variable <b>t</b>.</param>
        /// <param name="g1">An output parameter where g'(r) is stored in return.</param>
        public override double GenericSecondDerivative(double t, out double g1)
        {
            double sum = 0.0;
            double sum2 = 0.0;
            double g2;
            double w;
            for (int i = 0; i < count; i++)
            {
                w = weights[i];
                sum += w * radials[i].GenericSecondDerivative(t, out g2);
                // The same weights apply to g1, since both outputs are linear in the members.
                sum2 += w * g2;
            }
            g1 = sum2;
            return sum;
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current object.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current object.</param>
        public override bool Equals(object obj)
        {
            ConvexRbf rbf = obj as ConvexRbf;
            // Comparison is by position, after zero weights are dropped and the rest normalised.
            // Weights (1, 3) and (2, 6) over the same RBFs compare equal, while the same pairs in
            // another order do not.
            if (rbf == null || rbf.count != count) return false;
            for (int i = 0; i < count; i++)
                if (!rbf.radials[i].Equals(radials[i]) || rbf.weights[i] != weights[i])
                    return false;
            return true;
        }
        /// <summary>
        /// Serves as a hash function for a particle type. 
        /// </summary>
        public override int GetHashCode()
        {
            int sum = count;
            for (int i = 0; i < count; i++)
                sum ^= radials[i].GetHashCode() ^ weights[i].GetHashCode();
            return sum;
        }
    }
}
