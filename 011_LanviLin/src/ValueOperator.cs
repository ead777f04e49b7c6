/*
 * Point operator for evaluating a function at the point, scaled by a constant multiple. Each
 * evaluation returns multiple times the radial value or, when paired with another operator,
 * multiple times that operator's result. Equality on dimension and multiple lets
 * PointFunctionals.Builder merge equal operators into one.
 */
using System;
using PelneLio;
using PelneLio.Approximation;
using PelneLio.Transformation;

namespace LanviLin {
    [Serializable]
    public sealed class ValueOperator : PointOperator {
        private double multiple;

        public ValueOperator(int dimension) : this(dimension, 1) {}

        public ValueOperator(int dimension, double multiple) : base(dimension) {
            this.multiple = multiple;
        }

        public double Multiple {
            get { return multiple; }
        }

        /// <summary>
        /// Checks the operator against the reduction's initial dimension and returns a new one in
        /// the reduced dimension with the same multiple.
        /// </summary>
        public override PointOperator Reduce(IReduction reduction) {
            EnsureDimension(reduction.InitialDimension);
            return new ValueOperator(reduction.ReducedDimension, multiple);
        }

        public override double Evaluate(IRadualFunction radial, double[] v, int pos, double squaredNorm) {
            return multiple*radial.Value(squaredNorm);
        }

        public override double EvaluateC(IRadualFunction radial, double[] v, int pos, double squaredNorm) {
            return multiple*radial.Value(squaredNorm);
        }

        /// <summary>
        /// Pairing with another operator delegates to it, calling its EvaluateC here and its
        /// Evaluate in EvaluateCN.
        /// </summary>
        public override double EvaluateNC(IRadualFunction radial, double[] v, int pos, double squaredNorm, PointOperator d) {
            return multiple*d.EvaluateC(radial, v, pos, squaredNorm);
        }

        /// <summary>
        /// The index and multiples forms return a radial first derivative, negated in the NC forms
        /// and not in the CN forms.
        /// </summary>
        public override double EvaluateNC(IRadualFunction radial, double[] v, int pos, double squaredNorm, int derivativeIndex) {
            return -multiple*radial.FirstDerivative(v, pos, squaredNorm, derivativeIndex);
        }

        public override double EvaluateNC(IRadualFunction radial, double[] v, int pos, double squaredNorm, double[] multiples) {
            return -multiple*radial.FirstDerivative(v, pos, squaredNorm, multiples, Dimension);
        }

        public override double EvaluateCN(IRadualFunction radial, double[] v, int pos, double squaredNorm, PointOperator d) {
            return multiple*d.Evaluate(radial, v, pos, squaredNorm);
        }

        public override double EvaluateCN(IRadualFunction radial, double[] v, int pos, double squaredNorm, int derivativeIndex) {
            return multiple*radial.FirstDerivative(v, pos, squaredNorm, derivativeIndex);
        }

        public override double EvaluateCN(IRadualFunction radial, double[] v, int pos, double squaredNorm, double[] multiples) {
            return multiple*radial.FirstDerivative(v, pos, squaredNorm, multiples, Dimension);
        }

        /// <summary>
        /// Polynomial basis values at the point, each scaled by multiple.
        /// </summary>
        public override void ApplyToPolynomial(double[] point, int pos, double[] data, int index, int step, int[] indexer, int count) {
            PolynomialInfo.ValueBase(point, pos, Dimension, data, index, step, indexer, multiple, count);
        }

        /// <summary>
        /// multiple is compared exactly; the hash combines the dimension and the multiple,
        /// consistent with this equality.
        /// </summary>
        public override bool Equals(object obj) {
            ValueOperator d=obj as ValueOperator;
            return d!=null && d.Dimension==Dimension && d.multiple==multiple;
        }

        public override int GetHashCode() {
            return Dimension ^ multiple.GetHashCode();
        }
    }
}
