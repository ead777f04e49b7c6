using System;

using PelneLio;
using PelneLio.Transformation;
using PelneLio.Approximation;

namespace LanviLin
{
	/// <summary>
	/// A combination of block derivative and function evaluation.
	/// </summary>
	/// <remarks>Optimized for zeroth order.</remarks>
	[Serializable]
	public sealed class FirstOrderOperator : PointOperator
	{
        /// <summary>
        /// Combined with function value via multiplication.
        /// </summary>
		private double multiple;
        /// <summary>
        /// Dot-multipled by the gradient.
        /// </summary>
		private double[] multiples;

        /// <summary>
        /// Constructs a new operator with given gradient and a null function value.
        /// </summary>
        /// <param name="dimension">The dimension of the operator.</param>
        /// <param name="multiples">The gradient of the operator.</param>
		public FirstOrderOperator(int dimension, RealPointer multiples)
			: this(dimension, multiples, 0.0) { }

        /// <summary>
        /// Constructs a new operator with given gradient and function value.
        /// </summary>
        /// <param name="dimension">The dimension of the operator.</param>
        /// <param name="multiples">The gradient of the operator.</param>
        /// <param name="multiple">The function value of the operator.</param>
		public FirstOrderOperator(int dimension, RealPointer multiples, double multiple)
			: this(dimension, multiple)
		{
            // The gradient is read from the pointer's index with its step, dimension entries, into
            // the contiguous array the private constructor allocated. All later reads use step 1.
            VectorAlgebra.Assign(this.multiples, 0, 1, multiples.Body, multiples.Index, multiples.Step, dimension);
		}
        /// <summary>
        /// Private constructor.
        /// </summary>
        /// <param name="dimension">The dimension of the operator.</param>
        /// <param name="multiple">The function value of the operator.</param>
		private FirstOrderOperator(int dimension, double multiple) : base(dimension)
		{
			// The gradient stays all zero here. The public constructor copies into it afterwards,
			// and Reduce fills it through the reduction.
			this.multiple = multiple;
			multiples = new double[dimension];
		}

        /// <summary>
        /// The function value componnet.
        /// </summary>
		public double Multiple
		{
			get { return multiple; }
		}
        /// <summary>
        /// The gradient component.
        /// </summary>
		public double[] Multiples
		{
			// This returns the internal array, so writes through it change this operator and its
			// hash code.
			get { return multiples; }
		}

        /// <summary>
        /// Reduces the operator up to a new dimension.
        /// </summary>
        /// <param name="reduction">The reduction mapping.</param>
        public override PointOperator Reduce(IReduction reduction)
        {
            EnsureDimension(reduction.InitialDimension);
            return Reduce(reduction, new RealPointer(multiples), multiple);
        }
        /// <summary>
        /// Reduces a first-order operator up to a new dimension.
        /// </summary>
        /// <param name="reduction">The reduction mapping.</param>
        /// <param name="multiples">The gradient of the operator.</param>
        /// <param name="multiple">The function evaluation component.</param>
        /// <returns>A new optimum operator.</returns>
        public static PointOperator Reduce(IReduction reduction, RealPointer multiples, double multiple)
        {
            // The reduced operator is built in full first, then replaced by the narrowest operator
            // type that represents it.
            FirstOrderOperator o = new FirstOrderOperator(reduction.ReducedDimension, multiple);
            reduction.ReduceVector(multiples, o.multiples, 0);
            // index records the single nonzero gradient entry. A second nonzero entry returns the
            // full operator at once, because the else belongs to the inner if.
            int index = -1;
            for (int i = 0, n = o.Dimension; i < n; i++)
            {
                if (o.multiples[i] != 0.0)
                    if (index == -1)
                        index = i;
                    else
                        return o;
            }
            // With exactly one nonzero entry and a zero value part, this is a pure partial
            // derivative. For example, reduced gradient (0, 3, 0) with value 0 gives
            // DerivativeOperator(3, 1, 3.0). With a nonzero value the combined operator is kept.
            if (index >= 0)
                return o.multiple == 0.0 ? new DerivativeOperator(o.Dimension, index, o.multiples[index]) : o;
            // All gradient entries are zero, so only the value part remains, even when that value
            // is zero.
            return new ValueOperator(o.Dimension, o.multiple);
        }

        /// <summary>
        /// Evaluates the operator.
        /// </summary>
        /// <param name="radial">The radial function.</param>
        /// <param name="v">The positional vector.</param>
        /// <param name="pos">The entry of <i>v</i> that starts the represented positional array.</param>
        /// <param name="squaredNorm">The squared norm of the positional vector.</param>
        /// <returns>The value of the operator.</returns>
        public override double Evaluate(IRadualFunction radial, double[] v, int pos, double squaredNorm)
        {
            // When multiple is zero the value term is skipped rather than multiplied, so a
            // nonfinite radial value cannot turn a pure gradient into NaN. The same check repeats
            // in every evaluation below.
            return (multiple == 0.0 ? 0.0 : multiple * radial.Value(squaredNorm)) +
                radial.FirstDerivative(v, pos, squaredNorm, multiples, Dimension);
        }
        /// <summary>
        /// Evaluates the operator applied to a characteristic function of the given volume.
        /// </summary>
        /// <param name="radial">The radial function.</param>
        /// <param name="v">The positional vector.</param>
        /// <param name="pos">The entry of <i>v</i> that starts the represented positional array.</param>
        /// <param name="squaredNorm">The squared norm of the positional vector.</param>
        /// <returns>The value of the operator.</returns>
        public override double EvaluateC(IRadualFunction radial, double[] v, int pos, double squaredNorm)
        {
            // These are the same terms as Evaluate, with the sign of the gradient term reversed.
            return (multiple == 0.0 ? 0.0 : multiple * radial.Value(squaredNorm)) -
                radial.FirstDerivative(v, pos, squaredNorm, multiples, Dimension);
        }
        /// <summary>
        /// Evaluates the operator applied to a the operator given.
        /// </summary>
        /// <param name="radial">The radial function.</param>
        /// <param name="v">The positional vector.</param>
        /// <param name="pos">The entry of <i>v</i> that starts the represented positional array.</param>
        /// <param name="squaredNorm">The squared norm of the positional vector.</param>
        /// <param name="d">The operator the evaluation is applied to.</param>
        /// <returns>The value of the operator.</returns>
        public override double EvaluateNC(IRadualFunction radial, double[] v, int pos, double squaredNorm, PointOperator d)
        {
            // The value part is handed to d.EvaluateC and the gradient part to d.EvaluateCN with
            // this operator's gradient, so d supplies its own form of both.
            return (multiple == 0.0 ? 0.0 : multiple * d.EvaluateC(radial, v, pos, squaredNorm)) +
                d.EvaluateCN(radial, v, pos, squaredNorm, multiples);
        }
        /// <summary>
        /// Evaluates the operator applied to a partial derivative specified.
        /// </summary>
        /// <param name="radial">The radial function.</param>
        /// <param name="v">The positional vector.</param>
        /// <param name="pos">The entry of <i>v</i> that starts the represented positional array.</param>
        /// <param name="squaredNorm">The squared norm of the positional vector.</param>
        /// <param name="derivativeIndex">The partial derivative index.</param>
        /// <returns>The value of the operator.</returns>
        public override double EvaluateNC(IRadualFunction radial, double[] v, int pos, double squaredNorm, int derivativeIndex)
        {
            // This differs from the EvaluateCN overload taking a derivative index only in the sign
            // of the value term.
            return (multiple == 0.0 ? 0.0 : -multiple * radial.FirstDerivative(v, pos, squaredNorm, derivativeIndex)) -
                radial.SecondDerivative(v, pos, squaredNorm, derivativeIndex, multiples, Dimension);
        }
        /// <summary>
        /// Evaluates the operator applied to an operator with given multiples.
        /// </summary>
        /// <param name="radial">The radial function.</param>
        /// <param name="v">The positional vector.</param>
        /// <param name="pos">The entry of <i>v</i> that starts the represented positional array.</param>
        /// <param name="squaredNorm">The squared norm of the positional vector.</param>
        /// <param name="multiples">The multiples applied.</param>
        /// <returns>The value of the operator.</returns>
        public override double EvaluateNC(IRadualFunction radial, double[] v, int pos, double squaredNorm, double[] multiples)
        {
            // This differs from the EvaluateCN overload taking multiples only in the sign of the
            // value term.
            return (this.multiple == 0.0 ? 0.0 : -this.multiple * radial.FirstDerivative(v, pos, squaredNorm, multiples, Dimension)) -
                radial.SecondDerivative(v, pos, squaredNorm, this.multiples, multiples, Dimension);
        }
        /// <summary>
        /// Evaluates the operator applied to an operator given.
        /// </summary>
        /// <param name="radial">The radial function.</param>
        /// <param name="v">The positional vector.</param>
        /// <param name="pos">The entry of <i>v</i> that starts the represented positional array.</param>
        /// <param name="squaredNorm">The squared norm of the positional vector.</param>
        /// <param name="d">The operator the evaluation is applied to.</param>
        /// <returns>The value of the operator.</returns>
        public override double EvaluateCN(IRadualFunction radial, double[] v, int pos, double squaredNorm, PointOperator d)
        {
            // This mirrors EvaluateNC(PointOperator): d.Evaluate takes the value part and
            // d.EvaluateNC takes the gradient.
            return (multiple == 0.0 ? 0.0 : multiple * d.Evaluate(radial, v, pos, squaredNorm)) +
                d.EvaluateNC(radial, v, pos, squaredNorm, multiples);
        }
        /// <summary>
        /// Evaluates the operator applied to a partial derivative specified.
        /// </summary>
        /// <param name="radial">The radial function.</param>
        /// <param name="v">The positional vector.</param>
        /// <param name="pos">The entry of <i>v</i> that starts the represented positional array.</param>
        /// <param name="squaredNorm">The squared norm of the positional vector.</param>
        /// <param name="derivativeIndex">The partial derivative index.</param>
        /// <returns>The value of the operator.</returns>
        public override double EvaluateCN(IRadualFunction radial, double[] v, int pos, double squaredNorm, int derivativeIndex)
        {
            return (multiple == 0.0 ? 0.0 : multiple * radial.FirstDerivative(v, pos, squaredNorm, derivativeIndex)) -
                radial.SecondDerivative(v, pos, squaredNorm, derivativeIndex, multiples, Dimension);
        }
        /// <summary>
        /// Evaluates the operator applied to an operator with given multiples.
        /// </summary>
        /// <param name="radial">The radial function.</param>
        /// <param name="v">The positional vector.</param>
        /// <param name="pos">The entry of <i>v</i> that starts the represented positional array.</param>
        /// <param name="squaredNorm">The squared norm of the positional vector.</param>
        /// <param name="multiples">The multiples applied.</param>
        /// <returns>The value of the operator.</returns>
        public override double EvaluateCN(IRadualFunction radial, double[] v, int pos, double squaredNorm, double[] multiples)
        {
            return (this.multiple == 0.0 ? 0.0 : this.multiple * radial.FirstDerivative(v, pos, squaredNorm, multiples, Dimension)) -
                radial.SecondDerivative(v, pos, squaredNorm, this.multiples, multiples, Dimension);
        }
        /// <summary>
        /// Initializes a polynomial data array voer.
        /// </summary>
        /// <param name="point">The coordinates of a positional array.</param>
        /// <param name="pos">The staring index of the positional array represented in the array.</param>
        /// <param name="data">The polynmial data array.</param>
        /// <param name="index">The first index of a cell.</param>
        /// <param name="step">The distance between consecutive cell entries.</param>
        /// <param name="indexer">Specifies the indices of the polynomia basis.</param>
        /// <param name="count">The number of entries in the polynomial data array.</param>
        public override void ApplyToPolynomial(double[] point, int pos, double[] data, int index, int step, int[] indexer, int count)
        {
            // AddFirstDerivative accumulates into the cells, so they must be set first. They get
            // zeros when there is no value part, otherwise the value basis scaled by multiple.
            if (multiple == 0.0)
                VectorAlgebra.Assign(data, index, step, 0.0, count);
            else
                PolynomialInfo.ValueBase(point, pos, Dimension, data, index, step, indexer, multiple, count);
            PolynomialInfo.AddFirstDerivative(point, pos, Dimension, data, index, step, indexer, multiples, count);
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current object.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current object.</param>
        public override bool Equals(object obj)
        {
            FirstOrderOperator foo = obj as FirstOrderOperator;
            return foo != null && foo.Dimension == Dimension && foo.multiple == multiple && foo.multiples == multiples;
        }
        /// <summary>
        /// Serves as a hash function for a particle type. 
        /// </summary>
        public override int GetHashCode()
        {
            return Dimension ^ multiple.GetHashCode() ^ multiples.GetHashCode();
        }
	}
}
