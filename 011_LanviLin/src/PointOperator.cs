/*
 * Abstract linear operator acting at a point in a space of fixed dimension. It is evaluated on
 * radial functions, given a difference vector and its squared norm, and on a polynomial basis. The
 * overloads that take another PointOperator let two operators combine into second-derivative
 * terms. The int and double[] overloads are the targets of that dispatch, naming a coordinate or a
 * weight vector.
 */
using System;

using PelneLio;
using PelneLio.Transformation;

using LanviLin.Analytic;

namespace LanviLin {

	/// <summary>
	/// Point operator. This operator can apply to a polynomial basis
	/// and to a point basis using any radial function.
	/// </summary>
	
	[Serializable]
	public abstract class PointOperator {
		
		private int dimension;
		
		/// <summary>
		/// Dimension zero is allowed; a negative dimension throws.
		/// </summary>
		protected PointOperator(int dimension) {
			if(dimension < 0)
				throw new ArgumentException("Negative dimension");
			
			this.dimension = dimension;	
		}
		
		public int Dimension {
			get { return dimension; }
		}
		
		/// <summary>
		/// Throws unless the given dimension equals this operator's dimension, for example the
		/// initial dimension of a reduction.
		/// </summary>
		public void EnsureDimension(int dimension) {
			if(dimension != this.dimension)
				throw new ArgumentException("Incorrect space dimension");
		}
		
		public abstract PointOperator Reduce(IReduction reduction);
		
		public abstract double Evaluate(IRadualFunction radial,
						   				double[] v, int pos, double squaredNorm);
		
		public abstract double EvaluateNC(IRadualFunction radial, 
						   				  double[] v, int pos, double squaredNorm, 
						   				  PointOperator d);

		public abstract double EvaluateC (IRadualFunction radial,
						   				  double[] v, int pos, double squaredNorm);
		
		public abstract double EvaluateNC(IRadualFunction radial, 
						   				  double[] v, int pos, double squaredNorm, 
						   				  int derivativeIndex);
		
		public abstract double EvaluateNC(IRadualFunction radial, 
						   				  double[] v, int pos, double squaredNorm, 
						   				  double[] multiples);
														    
		public abstract double EvaluateCN(IRadualFunction radial, 
						   				  double[] v, int pos, double squaredNorm, 
						   				  PointOperator d);
		
		public abstract double EvaluateCN(IRadualFunction radial, 
						   				  double[] v, int pos, double squaredNorm, 
						   				  int derivativeIndex);
		
		public abstract double EvaluateCN(IRadualFunction radial, 
						   				  double[] v, int pos, double squaredNorm, 
						   				  double[] multiples);
				
		/// <summary>
		/// Writes count values for the polynomial basis at the point, starting at index and step
		/// apart. indexer is scratch space passed through to the polynomial routines.
		/// </summary>
		public abstract void ApplyToPolynomial(double[] point, int pos,
											   double[] data, int index, int step,
											   int[] indexer, int count);
	}
}
