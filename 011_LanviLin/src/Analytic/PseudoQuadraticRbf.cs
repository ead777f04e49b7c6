using System;
using PelneLio;


namespace LanviLin.Analytic
{
	/// <summary>
	/// Represents pseudo-quadratic function R(r) = r^2 log(r).
	/// </summary>
	/// <remarks>
	/// Exact analytical first derivatives are defined.
	/// </remarks>
	[Serializable]
	public sealed class PseudoQuadraticRbf : Rbf
	{
		/// <inheritdoc />
		public override int Order
		{
			get { return 2; }
		}

		/// <inheritdoc />
		public override double Value(double squaredDistance)
		{
			// The argument is s = r², so s·ln s = 2r²·ln r. For example, r = e gives 2e². For s ≤
			// 0 the result is 0, which is the limit as r → 0.
			return squaredDistance > 0
					   ? squaredDistance * Math.Log(squaredDistance)
					   : 0d;
		}

		/// <inheritdoc />
		public override double GenericFirstDerivative(double t)
		{
			// 2(1 + ln t) is the same factor as in the gradient 2(1 + ln s)·v used below.
			return t > 0 ? 2d * (1 + Math.Log(t)) : 0d;
		}

		/// <inheritdoc />
		public override double FirstDerivative(double[] vector, int pos, double squaredDistance,
			int derivativeIndex)
		{
			return squaredDistance > 0
					   ? 2 * (1 + Math.Log(squaredDistance)) * vector[pos + derivativeIndex]
					   : 0d;
		}

		/// <inheritdoc />
		public override double FirstDerivative(double[] vector, int pos,
			double squaredDistance, double[] multiples, int dimension)
		{
			return squaredDistance > 0
					   ? 2 * (1 + Math.Log(squaredDistance)) *
						 VectorMetrics.InnerProduct(vector, pos, 1, multiples, 0, 1, dimension)
					   : 0d;
		}

		/// <summary>
		/// All pseudo-quadratic functions are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			// All instances are equal and hash to 2, so RbfArrayBuilder keeps a single shared
			// instance.
			return obj is PseudoQuadraticRbf;
		}

		/// <summary>
		/// Returns the hash code of this exemplar.
		/// </summary>
		public override int GetHashCode()
		{
			return 2;
		}
	}
}
