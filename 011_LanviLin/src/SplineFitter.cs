/*
 * Abstract smoothing spline fitter that picks a smoothing parameter so the residual reaches a
 * requested size. Subclasses supply DoPrepareSolver and Solve. PrepareSolver maps alpha onto a
 * matrix multiple and a weight multiple, then calls DoPrepareSolver. SelectSmoothingParameter
 * alternates PrepareSolver and Solve while adjusting alpha. Residual norms use the optional
 * positive weights set by PrepareWeights, and scratch vectors and the controller are rebuilt
 * lazily, including after deserialization.
 */
using System;

using Bravania.Util;
using PelneLio;

namespace LanviLin {	

	[Serializable]
	public abstract class SplineFitter {
		
		private int sourceSize, residualSize;
		private double epsilonMax, weightMultiple;
		private double[] weights;
		private bool prepared;
		
		/// <summary>
		/// These fields are not serialized; ResidualVector, CalculateOmega and Controller recreate
		/// them on demand.
		/// </summary>
		[NonSerialized]
		private RealVector residual;
		[NonSerialized]
		private RealVector r;				
		[NonSerialized]
		private IIterationController controller;

		public abstract PelneLio.Approximation.IApproximatorInfo Info { get; }
		
		protected SplineFitter(int sourceSize, int residualSize) {
			this.sourceSize = sourceSize;
			this.residualSize = residualSize;
		}
		
		public bool Prepared {
			get { return prepared; }
		}
		
		public int SourceSize {
			get { return sourceSize; }
		}
		
		public double MaxResidual {
			get { return epsilonMax; }
		}
		
		public double SmoothingParameter {
			get {
				return weightMultiple <= 1 ? weightMultiple :
					   matrixMultiple == 0 ? Double.PositiveInfinity : 1 / matrixMultiple;
			}
		}
		
		public RealVector ResidualVector {
			get {
				if(residual == null)
					residual = new RealVector(residualSize);
					
				return residual;	
			}
		}
		
		private static double defaultAccuracy = 0.1;

		public static double DefaultAccuracy {	
			get { return defaultAccuracy; }
			// The value is clamped to [0, 0.1], so 0.5 becomes 0.1 and −1 becomes 0.
			set { defaultAccuracy = Math.Min(Math.Max(value, 0), 0.1); }
		}

		public IIterationController Controller {	
			get {
				// The controller is created once with the accuracy current at that moment. Later
				// changes to DefaultAccuracy do not affect it.
				if(controller == null)
					controller = new IterationController(defaultAccuracy);	
				return controller;
			}
			set { controller = value; }
		}

		protected abstract void DoPrepareSolver();

		public virtual void Flush() {
			residual = null;
			r = null;
		}
		
		/// <summary>
		/// Clears Prepared, so PrepareSolver must run again. Passing null removes the weighting.
		/// Every weight must be positive; on a bad weight the exception comes after the earlier
		/// entries have already been overwritten.
		/// </summary>
		public void PrepareWeights(RealVector weights) {
			prepared = false;
			
			if(weights == null) {
				this.weights = null;
				return;
			}
			
			weights.EnsureLength(sourceSize);
			
			if(this.weights == null)
				this.weights = new double[sourceSize];
			
			double weight;
			RealPointer pointer = weights.Pointer();
				
			for(int i = 0; i < sourceSize; i++) {
				weight = pointer.Value;	
				
				if(weight <= 0)
					throw new ArgumentException("Incorrect weight at position " + i);
				else
					this.weights[i] = weight;
				
				pointer.Next();
			}	
		}
		
		public void PrepareSolver(double alpha) {
			prepared = false;
			
			// Infinity gives matrix 0 and weight 1. 0.5 gives matrix 1 and weight 0.5. 4 gives
			// matrix 0.25 and weight 1. A negative alpha gives weight 0.
			if(alpha == Double.PositiveInfinity) {
				matrixMultiple = 0;
				weightMultiple = 1;
			}
			else if(alpha <= 1) {
				matrixMultiple = 1;
				weightMultiple = Math.Max(alpha, 0);
			}
			else {
				matrixMultiple = 1 / alpha;
				weightMultiple = 1;
			}
			
			DoPrepareSolver();
			// Prepared becomes true only if DoPrepareSolver returns normally.
			prepared = true;
		}
		
		public double[] Weights { 
			get { return weights; }
		}

		private double matrixMultiple = 1;

		public double MatrixMultiple {	
			get { return matrixMultiple; }
		}

		public double WeightMultiple {	
			get { return weightMultiple; }
		}

		public abstract void Solve(RealVector source, RealVector data, RealVector residual);
		
		public double SelectSmoothingParameter(RealVector source, RealVector data, double epsilon, double alpha, RealVector residual) {
			source.EnsureLength(sourceSize);
			residual.EnsureLength(sourceSize);
			
			// The first solve uses infinite alpha. Its weighted residual norm r0 is the reference
			// for all later steps, and r0/√N is kept as MaxResidual.
			PrepareSolver(Double.PositiveInfinity);
			Solve(source, data, residual);
			
			double r0 = Math.Sqrt(InnerProduct(residual, residual));
			double size = Math.Sqrt(sourceSize);
			
			epsilonMax = r0 / size;
			// epsilon is given per point, so it is scaled by √N to compare with the norm. If r0 is
			// already within it, infinity is returned without iterating.
			epsilon *= size;
			
			if(epsilon >= r0)
				return Double.PositiveInfinity;
				
			IIterationController iterationController = Controller;
			int iteration;
			
			try {
				
				if(!iterationController.StartIterations(iteration = 0, r0 / epsilon - 1))
					return Double.PositiveInfinity;
				
				double r, delta, o;
				
				while(true) {
				
					PrepareSolver(alpha);
					Solve(source, data, residual);
					
					r = Math.Sqrt(InnerProduct(residual, residual));
					// delta is the residual divided by the target. The controller decides to stop
					// from delta − 1.
					delta = r / epsilon;
					
					if(iterationController.NeedStopIterations(++iteration, delta - 1))
						return alpha;
						
					// The residual is scaled to unit weighted norm before CalculateOmega, and r
					// becomes relative to r0.
					VectorAlgebra.Mul(residual.Body, 
									  residual.StartIndex, residual.IncrementStep, 1 / r, sourceSize);
									  
					r /= r0;
					o = CalculateOmega(residual, data);
				
					// Omega must lie in [0.9·r, 1); otherwise the iteration is aborted with an
					// exception.
					if(o >= 1 || o < r * 0.9)
						throw new CalculationException("Wrong behavior of the residual");
					
					// Updates alpha. For example, delta 2 and omega 0.5 multiply alpha by 0.5/1.5
					// = 1/3. For delta at or below 1 the second formula applies.
					alpha *= delta > 1 ? (1 - o) / (delta - o) :
									     (1 - r + (1 - delta) * (o - r) / (1 - o)) / (delta - r);
				}
				
			}
			finally {
				// Runs on every exit from the try block, including when StartIterations declines
				// and when an exception is thrown.
				iterationController.FinishIterations();
			}
		}
		
		/// <summary>
		/// Solves with the residual as the source into the scratch vector r, then returns the
		/// weighted inner product of the residual and r.
		/// </summary>
		protected virtual double CalculateOmega(RealVector residual, RealVector work) {
			if(r == null)
				r = new RealVector(sourceSize);
				
			Solve(residual, work, r);
			return InnerProduct(residual, r);
		}

		/// <summary>
		/// Weighted inner product over SourceSize entries, with each term divided by its weight.
		/// For example, weights {2, 4} and x = y = {2, 4} give 4/2 + 16/4 = 6.
		/// </summary>
		private double InnerProduct(RealVector x, RealVector y) {
			RealPointer px = x.Pointer(), py = y.Pointer();
			
			if(weights == null)
				return VectorMetrics.InnerProduct(px, py, sourceSize);

			double sum = 0;
				
			for(int i = 0; i < sourceSize; i++) {
				sum += px.Value / weights[i] * py.Value;
				px.Next();
				py.Next();
			}
		
			return sum;
		}
	}
}
