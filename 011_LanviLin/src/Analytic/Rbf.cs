/*
 * Base class for radial functions of the squared distance. It derives every directional derivative
 * from two scalar factors by the chain rule: GenericFirstDerivative gives g1, with gradient g1·v,
 * and GenericSecondDerivative gives g2 and g1, with Hessian g2·v·vᵀ + g1·I. Subclasses must supply
 * Value and Order. Any derivative overload not overridden throws NotSupportedException unless the
 * generic factors are overridden.
 */
using System;

using Bravania.Util;
using PelneLio;

namespace LanviLin.Analytic {

	[Serializable]
	public abstract class Rbf: IRadualFunction {
		
		public abstract int Order { get; }
		
		public abstract double Value(double squaredDistance);
	
		public virtual double GenericFirstDerivative(double t) {
			throw UnsupportedFunctionalException();
		}
		
		public virtual double GenericSecondDerivative(double t, out double g1) {
			throw UnsupportedFunctionalException();
		}
		
		/// <summary>
		/// Directional derivative along multiples: g1 times the inner product of v (dimension
		/// entries from pos) with multiples.
		/// </summary>
		public virtual double FirstDerivative(double[] vector, int pos, 
											  double squaredDistance, 
											  int derivativeIndex) {
			return GenericFirstDerivative(squaredDistance) * vector[pos + derivativeIndex];
		}

		public virtual double FirstDerivative(double[] vector, int pos, 
											  double squaredDistance, 
											  double[] multiples, int dimension) {
			return GenericFirstDerivative(squaredDistance) *
					VectorMetrics.InnerProduct(vector, pos, 
											   1, 
											   multiples, 0, 
											   1, 
											   dimension);
		}
		
		/// <summary>
		/// Entry (i, j) of the Hessian. g1 is added only when the two indices are equal.
		/// </summary>
		public virtual double SecondDerivative(double[] vector, int pos, 
										    	double squaredDistance, 
									    		int derivativeIndex1, 
									    		int derivativeIndex2) {
			double g1;
			double g2 = GenericSecondDerivative(squaredDistance, out g1);
			return vector[pos + derivativeIndex1] * g2 * vector[pos + derivativeIndex2] +
				(derivativeIndex1 == derivativeIndex2 ? g1 : 0);
		}
		
		/// <summary>
		/// Row i of the Hessian applied to multiples2, equal to g2·v_i·(v·m2) + g1·m2_i.
		/// </summary>
		public virtual double SecondDerivative(double[] vector, int pos, 
										    	double squaredDistance, 
									    		int derivativeIndex1, 
									    		double[] multiples2, 
									    		int dimension) {
			double g1;
			double g2 = GenericSecondDerivative(squaredDistance, out g1);
			return vector[pos + derivativeIndex1] * g2 *
					VectorMetrics.InnerProduct(vector, pos, 1, 
											   multiples2, 0, 1, 
											   dimension)
						+ multiples2[derivativeIndex1] * g1;
		}

		public virtual double SecondDerivative(double[] vector, int pos, 
										    	double squaredDistance, 
									    		double[] multiples1, double[] multiples2, 
									    		int dimension) {
			double g1;
			double g2 = GenericSecondDerivative(squaredDistance, out g1);
			return VectorMetrics.InnerProduct(vector, pos, 1, 
											   multiples1, 0, 1, 
											   dimension) * g2 *
					VectorMetrics.InnerProduct(vector, pos, 1, 
											   multiples2, 0, 1, 
											   dimension)
						+ RealMath.Dot(multiples1, multiples2, dimension) * g1;
		}

		/// <summary>
		/// The exception is returned rather than thrown, so callers write throw
		/// UnsupportedFunctionalException().
		/// </summary>
		public static NotSupportedException UnsupportedFunctionalException() {
			return new NotSupportedException("The radial function does not support this derivative.");
		}
	}	
}
