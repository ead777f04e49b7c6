/*
 * A point operator for multiple times the partial derivative along one coordinate. On a radial
 * function it uses the function's first and second derivative overloads on a difference vector.
 * When combined with another operator it dispatches twice: it hands its own coordinate index to
 * the other operator's int overload, which then calls SecondDerivative. On the polynomial basis it
 * writes the derivative of each basis function.
 */
using System;

using PelneLio;
using PelneLio.Transformation;
using PelneLio.Approximation;

using LanviLin.Analytic;

namespace LanviLin {
	[Serializable]
	public sealed class DerivativeOperator: PointOperator {
		
		private int derivativeIndex;
		private double multiple;
		
		public DerivativeOperator(int dimension, int derivativeIndex)
			: this(dimension, derivativeIndex, 1) {
		}
		
		public DerivativeOperator(int dimension, int derivativeIndex, double multiple)
			:base(dimension) {
			
			// The constructor does not check derivativeIndex against the dimension. An index
			// outside 0..Dimension−1 fails later, when it indexes an array.
			this.derivativeIndex = derivativeIndex;
			this.multiple = multiple;
		}
		
		public int DerivativeIndex {
			get { return derivativeIndex; }
		}
		
		public double Multiple {
			get { return multiple; }
		}
		
		/// <summary>
		/// Re-expressed as a first-order operator with weight vector multiple·e_k. For example,
		/// dimension 3, index 1 and multiple 2 give weights {0, 2, 0}.
		/// </summary>
		public override PointOperator Reduce(IReduction reduction)
		{
			EnsureDimension(reduction.InitialDimension);
			
			double[] weights = new double[Dimension];
			weights[derivativeIndex] = multiple;
			
			return FirstOrderOperator.Reduce(reduction, 
											 new RealPointer(weights),
											 0);
		}
		
		public override double Evaluate(IRadualFunction radial,
										double[] v, int pos, double squaredNorm) {
			return multiple * radial.FirstDerivative(v, pos, squaredNorm, derivativeIndex);
		}
		
		/// <summary>
		/// The same derivative as Evaluate, with the sign reversed.
		/// </summary>
		public override double EvaluateC(IRadualFunction radial,
										 double[] v, int pos, double squaredNorm) {
			return -multiple * radial.FirstDerivative(v, pos, squaredNorm, derivativeIndex);
		}
		
		/// <summary>
		/// Double dispatch: d chooses the formula and receives this operator's index through its
		/// EvaluateCN int overload.
		/// </summary>
		public override double EvaluateNC(IRadualFunction radial,
										  double[] v, int pos, double squaredNorm,
										  PointOperator d) {
			return multiple * d.EvaluateCN(radial, v, pos, squaredNorm, derivativeIndex);
		}
		
		/// <summary>
		/// Mixed second derivative of the radial in this operator's index and the given one. The NC
		/// and CN forms both carry a minus sign.
		/// </summary>
		public override double EvaluateNC(IRadualFunction radial,
										  double[] v, int pos, double squaredNorm,
										  int derivativeIndex) {
			return -multiple * radial.SecondDerivative(v, pos, squaredNorm, 
													   this.derivativeIndex, derivativeIndex);
		}
		
		public override double EvaluateNC(IRadualFunction radial,
										  double[] v, int pos, double squaredNorm,
										  double[] multiples) {
			return -multiple * radial.SecondDerivative(v, pos, squaredNorm,
													   derivativeIndex, multiples, Dimension);
		}
		
		public override double EvaluateCN(IRadualFunction radial,
										  double[] v, int pos, double squaredNorm,
										  PointOperator d) {
			return multiple * d.EvaluateNC(radial, v, pos, squaredNorm, derivativeIndex);
		}

		public override double EvaluateCN(IRadualFunction radial,
										  double[] v, int pos, double squaredNorm,
										  int derivativeIndex) {
			return -multiple * radial.SecondDerivative(v, pos, squaredNorm,
													   this.derivativeIndex, derivativeIndex);
		}
		
		public override double EvaluateCN(IRadualFunction radial,
										  double[] v, int pos, double squaredNorm,
										  double[] multiples) {
			return -multiple * radial.SecondDerivative(v, pos, squaredNorm, 
													   derivativeIndex, multiples, Dimension);
		}
		
		/// <summary>
		/// The count entries are zeroed first because AddFirstDerivative adds into them.
		/// </summary>
		public override void ApplyToPolynomial(double[] point, int pos,
											   double[] data, int index, int step,
											   int[] indexer, int count)
		{
			VectorAlgebra.Assign(data, index, step, 0, count);
			
			PolynomialInfo.AddFirstDerivative(point, pos, Dimension,
											   data, index, step, indexer,
											   derivativeIndex, multiple, count);
		}
		
		public override bool Equals(object obj) {
			DerivativeOperator op = obj as DerivativeOperator;
			return op != null && op.Dimension == Dimension &&
				   op.derivativeIndex == derivativeIndex && op.multiple == multiple;
		}
		
		/// <summary>
		/// Equal operators have the same dimension, index and multiple, so their hashes match.
		/// </summary>
		public override int GetHashCode() {
			return Dimension ^ derivativeIndex ^ multiple.GetHashCode();
		}
	}
}
