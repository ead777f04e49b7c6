/*
 * Radial function equal to the cube of the distance r, with its generic, partial and directional
 * derivatives. Each evaluation takes the squared distance t and returns 0 when t is not positive.
 */
using System;

using PelneLio;
using Bravania.Util;

namespace LanviLin.Analytic {
    [Serializable]
    public sealed class PseudoCubicRbf : Rbf {
        /// <summary>
        /// Order 2, so LRbfSplineInfo accepts this function only with a polynomial degree of at
        /// least 1.
        /// </summary>
        public override int Order {
            get { return 2; }
        }

        public override double Value(double squaredDistance) {
            return squaredDistance > 0 ? squaredDistance*Math.Sqrt(squaredDistance) : 0;
        }

        #region IRadialFunction
        /// <summary>
        /// Returns 3r, the derivative of r cubed with respect to r divided by r; multiplying it by
        /// a coordinate gives a partial derivative.
        /// </summary>
        public override double GenericFirstDerivative(double t) {
            return t > 0 ? 3*Math.Sqrt(t) : 0;
        }

        /// <summary>
        /// Returns 3/r, which is the derivative of 3r divided by r, and puts 3r into g1.
        /// </summary>
        public override double GenericSecondDerivative(double t, out double g1) {
            if (t <= 0) {
                g1=0;
                return 0;
            }
            t=Math.Sqrt(t);
            g1=3*t;
            return 3/t;
        }

        /// <summary>
        /// Partial derivative 3 r v_k; for v=(3,4), so r=5, index 0 gives 45.
        /// </summary>
        public override double FirstDerivative(double[] vector, int pos, double squaredDistance, int derivativeIndex) {
            return squaredDistance > 0 ? 3*Math.Sqrt(squaredDistance)*vector[pos+derivativeIndex] : 0;
        }

        public override double FirstDerivative(double[] vector, int pos, double squaredDistance, double[] multiples, int dimension) {
            return squaredDistance > 0 ? 3*Math.Sqrt(squaredDistance)*VectorMetrics.InnerProduct(vector, pos, 1, multiples, 0, 1, dimension) : 0;
        }

        /// <summary>
        /// Computes 3 times v_i v_j / r, plus r when i equals j; for v=(3,4) and i=j=0 this is
        /// 3(9/5+5)=20.4.
        /// </summary>
        public override double SecondDerivative(double[] vector, int pos, double squaredDistance, int derivativeIndex1, int derivativeIndex2) {
            if (squaredDistance <= 0) {
                return 0;
            }
            squaredDistance=Math.Sqrt(squaredDistance);
            return 3*(vector[pos+derivativeIndex1]/
                        squaredDistance*vector[pos+derivativeIndex2]+
                        (derivativeIndex1==derivativeIndex2 ? squaredDistance : 0));
        }

        /// <summary>
        /// Directional form: the second component is replaced by the inner product of v with
        /// multiples2, and the diagonal term by r times multiples2 at the first index.
        /// </summary>
        public override double SecondDerivative(double[] vector, int pos, double squaredDistance, int derivativeIndex1, double[] multiples2, int dimension) {
            if (squaredDistance <= 0) {
                return 0;
            }
            squaredDistance=Math.Sqrt(squaredDistance);
            return 3*(vector[pos+derivativeIndex1]/squaredDistance*VectorMetrics.InnerProduct(vector, pos, 1, multiples2, 0, 1, dimension)+squaredDistance*multiples2[derivativeIndex1]);
        }

        /// <summary>
        /// Both directions use inner products with v, and the diagonal term becomes r times the dot
        /// product of the two multiples vectors.
        /// </summary>
        public override double SecondDerivative(double[] vector, int pos, double squaredDistance, double[] multiples1, double[] multiples2, int dimension) {
            if (squaredDistance <= 0) {
                return 0;
            }
            squaredDistance=Math.Sqrt(squaredDistance);
            return 3*( VectorMetrics.InnerProduct(vector, pos, 1, multiples1, 0, 1, dimension)/squaredDistance*VectorMetrics.InnerProduct(vector, pos, 1, multiples2, 0, 1, dimension)+RealMath.Dot(multiples1, multiples2, dimension)*squaredDistance);
        }

        /// <summary>
        /// All instances compare equal, and the constant hash is consistent with that.
        /// </summary>
        public override bool Equals(object obj) {
            return obj is PseudoCubicRbf;
        }

        public override int GetHashCode() {
            return 3;
        }
        #endregion
    }
}
