using System;
using PelneLio;
using PelneLio.Approximation;
using PelneLio.Transformation;
using Bravania.Util;


namespace LanviLin.Analytic
{

	/// <summary>
	/// Radial basic function array builder helper class.
	/// </summary>
	[Serializable]
	public sealed class RbfArrayBuilder
	{
		/// <summary>
		/// Creates empty builder.
		/// </summary>
		public RbfArrayBuilder()
		{
			radials = new System.Collections.ArrayList();
			hash = new System.Collections.Hashtable();
		}


		/// <summary>
		/// Creates empty builder with the given initial capacity.
		/// </summary>
		/// <param name="initialCapacity">initial capacity</param>
		public RbfArrayBuilder(int initialCapacity)
		{
			radials = new System.Collections.ArrayList(initialCapacity);
			hash = new System.Collections.Hashtable();
		}


		/// <summary>
		/// Returns the current array size.
		/// </summary>
		public int Count
		{
			get { return radials.Count; }
		}


		private System.Collections.ArrayList radials;
		private System.Collections.Hashtable hash;


		/// <summary>
		/// Adds RBF to the array avoiding duplicate occurrences.
		/// </summary>
		/// <param name="r">radial function to add</param>
		public void Add(IRadualFunction r)
		{
			// Equal functions share the first stored instance. Duplicates are still appended, so
			// Count includes them.
			object o = hash[r];
			if (o == null)
				hash[r] = r;
			else
				r = (IRadualFunction)o;
			radials.Add(r);
		}


		/// <summary>
		/// Returns the resulting array various radial functions
		/// stored in the order of adding.
		/// After this method, builder becomes empty and must not be used.
		/// </summary>
		/// <returns>radial basic functions array</returns>
		public IRadualFunction[] Build()
		{
			// ArrayList.ToArray throws InvalidCastException if any element is not an Rbf.
			IRadualFunction[] array = (IRadualFunction[])
				radials.ToArray(typeof(Rbf));
			// After this, Add and Count throw NullReferenceException.
			radials = null;
			hash = null;
			return array;
		}
	}

	/// <summary>
	/// Linear-singular spline info with pure radial-functional approach,
	/// without conditionally positive weight correction.
	/// </summary>
	[Serializable]
	public sealed class LHRbfSplineInfo : AnalyticSplineInfo
	{

		private IRadualFunction[] radials;
		private PointFunctionals functionals;
		private int degree;

		/// <summary>
		/// Initializes a info with the array of radial functions,
		/// array of point functionals implementing singularity conditions,
		/// and polynomial degree.
		/// If number of radials is greater than the functional count, extra radials are ignored.
		/// The polynomial degree can be -1, then it is ignored in evaluation methods.
		/// </summary>
		public LHRbfSplineInfo(IRadualFunction[] radials,
									PointFunctionals functionals, int degree)
			: base(functionals.Reduction, functionals.Count,
				   PolynomialInfo.Count(functionals.Reduction.ReducedDimension, degree))
		{
			// Anything below -1 is treated as -1.
			if (degree < -1) degree = -1;
			this.functionals = functionals;
			int n = functionals.Count;
			// Extra radials are dropped. Radial i pairs with functional i.
			if (radials.Length < n)
				throw new ArgumentException("Not enough radial basic functions");
			this.radials = new IRadualFunction[n];
			Array.Copy(radials, 0, this.radials, 0, n);
			this.degree = degree;
		}

		/// <summary>
		/// Returns the RBF contributing in this info.
		/// </summary>
		public IRadualFunction Radial(int i)
		{
			return radials[i];
		}

		/// <summary>
		/// Returns the PFs contributing in this info.
		/// </summary>
		public PointFunctionals Functionals
		{
			get { return functionals; }
		}

		/// <summary>
		/// Returns the radial-singular polynomial degree.
		/// It can be -1, then it is ignored in evaluation methods,
		/// or nonnegative.
		/// </summary>
		public int PolynomialDegree
		{
			get { return degree; }
		}

		public override ApproximatorWorkspace
			NewWorkspace(IReduction reduction)
		{
			return new Workspace(this, reduction);
		}

		public override bool IsSplineFactorySupported
		{
			get { return false; }
		}

		private sealed class Workspace : AnalyticSplineInfo.Workspace
		{
			public Workspace(LHRbfSplineInfo info, IReduction reduction)
				: base(reduction, info.BaseCount, info.KernelCount)
			{
				this.info = info;
				int m = reduction.ReducedDimension;
				this.node = new double[m];
				v = new double[m];
				// indexer stays null for degree 1 or less, and the kernel routines then receive
				// null.
				if (info.degree > 1) indexer = new int[m];
			}

			LHRbfSplineInfo info;
			double[] node, v;
			int[] indexer;
			/// <summary>
			/// -1 so the first call always loads the node. Later calls for the same i reuse the
			/// copy.
			/// </summary>
			int nodeIndex = -1;

			public override void PrepareBase(int i, double[] data, int index, int step)
			{
				PointFunctionals f = info.functionals;
				if (nodeIndex != i)
				{
					f.AssignTo(i, node, 0);
					nodeIndex = i;
				}
				PrepareBase(f.GetOperator(i), node, 0, data, index, step);
			}

			public override void PrepareBase(
				double[] point, int pos, double[] data, int index, int step)
			{
				IRadualFunction[] r = info.radials;
				PointFunctionals f = info.functionals;
				int n = f.Count;
				for (int i = 0; i < n; )
				{
					f.Difference(i, point, pos, v, 0);
					// r[i++] pairs radial i with functional i and also advances the loop.
					data[index] = f.GetOperator(i).EvaluateC(
						r[i++], v, 0, RealMath.Dot(v, v));
					index += step;
				}
			}

			public override void PrepareBase(
				PointOperator d, double[] point, int pos, double[] data, int index, int step)
			{
				// A null operator means the plain value.
				if (d == null)
				{
					PrepareBase(point, pos, data, index, step);
					return;
				}
				IRadualFunction[] r = info.radials;
				PointFunctionals f = info.functionals;
				int n = f.Count;
				for (int i = 0; i < n; )
				{
					f.Difference(i, point, pos, v, 0);
					data[index] = f.GetOperator(i).EvaluateCN(
						r[i++], v, 0, RealMath.Dot(v, v), d);
					index += step;
				}
			}

			public override void PrepareKernel(int i, double[] data, int index, int step)
			{
				PointFunctionals f = info.functionals;
				if (nodeIndex != i)
				{
					f.AssignTo(i, node, 0);
					nodeIndex = i;
				}
				PrepareKernel(f.GetOperator(i), node, 0, data, index, step);
			}

			public override void PrepareKernel(
				double[] point, int pos, double[] data, int index, int step)
			{
				PolynomialInfo.ValueBase(
					point, pos, info.DefaultReduction.ReducedDimension,
					data, index, step, indexer, 1, info.KernelCount);
			}

			public override void PrepareKernel(
				PointOperator d, double[] point, int pos, double[] data, int index, int step)
			{
				if (d == null)
				{
					PrepareKernel(point, pos, data, index, step);
					return;
				}
				d.ApplyToPolynomial(point, pos, data, index, step, indexer, info.KernelCount);
			}
		}
	}

}
