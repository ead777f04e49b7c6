/*
 * Implements the Gaussian radial function exp(−weight·t) of the squared distance t, with the two
 * scalar factors used by the Rbf base. g1 is the factor that turns the difference vector into the
 * gradient, and g2 is the extra factor such that the Hessian is g2·v·vᵀ + g1·I. Every derivative
 * overload is overridden with the same closed forms as the base, and each computes Math.Exp
 * directly.
 */
using System;

using Bravania.Util;
using PelneLio;

namespace LanviLin.Analytic {
	[Serializable]
	public sealed class GaussianRbf: Rbf {

		private double weight;
		
		public GaussianRbf(double weight) {
			// A zero or negative weight is rejected. A positive weight makes the value 1 at
			// distance 0 and makes it decay as the distance grows.
			if(weight <= 0)
				throw new ArgumentException("The weight should be positive");
			this.weight = weight;
		}
		
		public double Weight {
			get { return weight; }
		}
		
		/// <summary>
		/// Order 0 means RbfSplineInfo accepts any polynomial degree from −1 up, since it requires
		/// degree ≥ Order − 1.
		/// </summary>
		public override int Order {
			get { return 0; }
		}
		
		public override double Value(double squaredDistance) {
			return Math.Exp(-weight * squaredDistance);
		}
	
		/// <summary>
		/// This is twice the t-derivative of exp(−weight·t), the factor that multiplies each
		/// coordinate of the gradient. For example, weight 2 and t 0.5 give −4·e⁻¹ ≈ −1.47.
		/// </summary>
		public override double GenericFirstDerivative(double t) {
			return -2 * weight * Math.Exp(-weight * t);
		}
		
		/// <summary>
		/// Sets g1 through the out parameter and returns g2 = 4·weight²·exp(−weight·t). With weight
		/// 2 and t 0.5, g1 ≈ −1.47 and g2 ≈ 5.89.
		/// </summary>
		public override double GenericSecondDerivative(double t, out double g1) {
			double p = -2*weight;
			g1 = p * Math.Exp(-weight * t);
			return p * g1;
		}
		
		public override double FirstDerivative(double[] vector, int pos, 
											  double squaredDistance, 
											  int derivativeIndex) {
			return -2 * weight * Math.Exp(-weight * squaredDistance)
					  * vector[pos + derivativeIndex];
		}

		public override double FirstDerivative(double[] vector, int pos, 
											  double squaredDistance, 
											  double[] multiples, int dimension) {
			return -2 * weight * Math.Exp(-weight * squaredDistance) * 
					VectorMetrics.InnerProduct(vector, pos, 
											   1, 
											   multiples, 0, 
											   1, 
											   dimension);
		}
		
		/// <summary>
		/// Mixed second partial. p·e·(p·v_i·v_j + δ_ij) expands to g2·v_i·v_j + g1·δ_ij, which
		/// matches the generic form in Rbf.
		/// </summary>
		public override double SecondDerivative(double[] vector, int pos, 
										    	double squaredDistance, 
									    		int derivativeIndex1, 
									    		int derivativeIndex2) {
			double p = -2*weight;
			return p * Math.Exp(-weight * squaredDistance) *
					(p * vector[pos + derivativeIndex1] * vector[pos + derivativeIndex2] +
					(derivativeIndex1 == derivativeIndex2 ? 1 : 0));
		}
		
		public override double SecondDerivative(double[] vector, int pos, 
										    	double squaredDistance, 
									    		int derivativeIndex1, 
									    		double[] multiples2, 
									    		int dimension) {
			double p = -2*weight;
			return p * Math.Exp(-weight * squaredDistance) *
					(p * vector[pos + derivativeIndex1] *
					VectorMetrics.InnerProduct(vector, pos, 1, 
											   multiples2, 0, 1, 
											   dimension)
						+ multiples2[derivativeIndex1]);
		}

		/// <summary>
		/// Second derivative along the directions multiples1 and multiples2, equal to
		/// g2·(v·m1)(v·m2) + g1·(m1·m2). Each inner product runs over dimension entries of v
		/// starting at pos.
		/// </summary>
		public override double SecondDerivative(double[] vector, int pos, 
										    	double squaredDistance, 
									    		double[] multiples1, double[] multiples2, 
									    		int dimension) {
			double p = -2*weight;
			return p * Math.Exp(-weight * squaredDistance) *
					(VectorMetrics.InnerProduct(vector, pos, 1, 
											   multiples1, 0, 1, 
											   dimension) * p *
						 VectorMetrics.InnerProduct(vector, pos, 1, 
											   	    multiples2, 0, 1, 
											   	    dimension)
						+ RealMath.Dot(multiples1, multiples2, dimension));
		}

		/// <summary>
		/// Equality and the hash depend only on weight, so instances with equal weights are
		/// interchangeable as keys.
		/// </summary>
		public override bool Equals(object obj) {
			GaussianRbf rbf = obj as GaussianRbf;
			return rbf != null && rbf.weight == weight;
		}
		
		public override int GetHashCode() {
			return weight.GetHashCode();
		}
	}	
}
