using System;
using PelneLio.Mining;

namespace PelneLio.Transformation
{
	//***********************************************************
	/// <summary>
	/// Merge given variables into the new compound
	/// </summary>
	[Serializable]
	public sealed class CompoundReduction: Reduction, IDecorateReduction
	{
		/// <summary>Number of field of input value</summary>
		private int initialDimension;
		/// <summary>Number of field of output value</summary>
		private int reducedDimension;
		/// <summary>Weak sparsity indicator</summary>
		private Indexer counts;
		/// <summary>Array of multiples used in visualization</summary>
		private double[] data;
		/// <summary>Array mapping indices of field of output value to fields of
		///	input value</summary>
		private Indexer indices;
		/// <summary>Workspace array initializd on demand</summary>
		[NonSerialized]
		private double[] work;

		//..........................................................
		/// <summary>
		/// Construct the reduction given the indices of initial variables
		/// to join together
		/// </summary>
		/// <remarks>
		/// Each element of 'indices' has the value in range
		///		{0 .. InitialDimension-1}
		/// and Length &gt;= ReducedDimension. Null is translated to the
		/// formal full array.
		/// </remarks>
		public CompoundReduction(Indexer indices,
			int initialDimension, int reducedDimension)
			:this(indices, null, initialDimension, reducedDimension)
		{
		}

		/// <summary>
		/// Construct the reduction given the indices of initial variables
		/// to join together and multiples to use in visualization
		/// </summary>
		/// <remarks>
		/// Each element of 'indices' has the value in range
		///		{0 .. InitialDimension-1}
		/// and Length &gt;= ReducedDimension. Null is translated to the
		/// formal full array. Null multiples are translated to the
		/// convenient array full of ones.
		/// </remarks>
		public CompoundReduction(Indexer indices, double[] multiples,
			int initialDimension, int reducedDimension)
			:this(initialDimension, reducedDimension)
		{
			// Only the first reducedDimension indices are checked against initialDimension.
			if (indices != null)
				EnsureDimension(indices, reducedDimension);

			if (multiples != null)
			{
				// The multiples are copied, so later changes by the caller have no effect. The
				// array needs at least reducedDimension entries, or Array.Copy throws.
				data = new double[reducedDimension];
				Array.Copy(multiples, 0, data, 0, reducedDimension);
			}

			this.indices = Indexer.NewIndexer(initialDimension-1, reducedDimension);
			if (indices != null)
				for(int i = 0; i < reducedDimension; i++)
					this.indices[i] = indices[i];
		}

		/// <summary>
		/// Construct the reduction given the compound variables
		/// to join together
		/// </summary>
		public CompoundReduction(CompoundVariable[] variables,
			int initialDimension, int reducedDimension)
			:this(initialDimension, reducedDimension)
		{
			// Extra variables beyond reducedDimension are ignored.
			if (variables.Length < reducedDimension)
				throw new ArgumentException
					("Not enough compound variables");

			CompoundVariable v;
			int nInitialVariables = 0;
			for(int i = 0; i < reducedDimension; ++i)
			{
				v = variables[i];
				EnsureDimension(v.Indices, v.Count);
				nInitialVariables += v.Count;
			}

			// Every compound variable has at least one index, so the totals match only when each
			// compound has exactly one. In that case counts stays null and the simple path is
			// used, still weighted by data.
			if (nInitialVariables != reducedDimension)
				counts = Indexer.NewIndexer(initialDimension, reducedDimension);

			indices = Indexer.NewIndexer(initialDimension-1, nInitialVariables);
			data = new double [nInitialVariables];

			// The indices and multiples are flattened. Compound i takes counts[i] consecutive
			// slots after the previous ones. For example, counts 2,1 put compound 0 in slots 0–1
			// and compound 1 in slot 2.
			int origin = 0;
			for(int i = 0; i < reducedDimension; ++i)
			{
				v = variables[i]; nInitialVariables = v.Count;
				if (counts != null) counts[i] = nInitialVariables;
				Array.Copy(v.Data, 0, data, origin, nInitialVariables);
				for(int j = 0; j < nInitialVariables; ++j)
					indices[origin++] = v.Indices[j];
			}
		}

		/// <summary>
		/// Low-level constructor
		/// </summary>
		private CompoundReduction(int initialDimension, int reducedDimension)
		{
			EnsureDimensions(initialDimension, reducedDimension);
			this.initialDimension = initialDimension;
			this.reducedDimension = reducedDimension;
		}


		// "Getters" ........................................
		/// <summary>
		/// Number of initial variables joined in the i-th compound
		/// </summary>
		public int GetCount(int i)
		{
			// Without counts, each compound holds a single variable.
			return (counts != null)? counts[i]: 1;
		}

		/// <summary>
		/// Map from ReducedDimension to InitialDimension
		/// </summary>
		public Indexer Indices
		{
			get{return indices;}
		}

		public double[] Data
		{
			get{return data;}
		}

		public override int InitialDimension
		{
			get{return initialDimension;}
		}

		public override int ReducedDimension
		{
			get{return reducedDimension;}
		}

		// .................................................
		/// <summary>
		/// Apply the instance to N-point x and assign y to result
		/// </summary>
		public override void ReducePoint(RealPointer x, double[] y, int pos)
		{
			// The lock guards the shared work buffer filled by PrepareWork.
			lock(this)
			{
				if (counts == null)
					ApplySimpleReduction(x, y, pos);
				else
					ApplyCompoundReduction(x, y, pos);
			}
		}

		/// <summary>
		/// Apply the instance to N-vector u and assign v to result.
		/// All the parts of the vectors, but the first one, are not
		/// influenced by the const origin.
		/// </summary>
		public override void ReduceVector(RealPointer u, double[] v, int pos)
		{
			lock(this)
			{
				if (counts == null)
					ApplySimpleReduction(u, v, pos);
				else
					ApplyCompoundReduction(u, v, pos);
			}
		}

		/// <summary>
		/// Given the vector of N per-variable scales, permorm pointwise mul
		/// of the compound multiples by these coefficients.
		/// </summary>
		public override IReduction Stretch(RealPointer p)
		{
			CompoundReduction result = Copy();

			int n;
			int pos = 0;
			for(int i = 0; i < reducedDimension; ++i)
			{
				n = GetCount(i);
				// All multiples of compound i are scaled by the same value of p, and p advances
				// once per compound. Copy guarantees that data exists.
				VectorAlgebra.Mul(result.data, pos, 1, p.Value, n);
				pos += n;
				p.Next();
			}
			return result;
		}


		/// <summary>
		/// Clone this object
		/// </summary>
		public override object Clone()
		{
			CompoundReduction result = (CompoundReduction)base.Clone();
			if (counts != null)
				result.counts = (Indexer)counts.Clone();
			if (data != null)
				result.data = (double[])data.Clone();
			result.indices = (Indexer)indices.Clone();
			// The clone allocates its own work buffer on demand instead of sharing this one.
			result.work = null;
			return result;
		}

		/// <summary>
		/// Make a new copy of the reduction object, and
		/// make this data isolated from the reduction object copied from
		/// </summary>
		public CompoundReduction Copy()
		{
			CompoundReduction result = (CompoundReduction)Clone();

			// Without explicit multiples, the copy gets an array of ones, so Stretch has weights
			// to scale.
			if (data == null)
			{
				result.data = new double[reducedDimension];
				VectorAlgebra.Assign(result.data, 0, 1, 1.0, reducedDimension);
			}

			return result;
		}


		/// <summary>
		/// Decorate this reduction with another one to be called 
		/// when this method has already done its stuff
		/// </summary>
		/// <param name="reduction">Reduction applied after the call to this one</param>
		public IReduction Decorate(IReduction reduction)
		{	// IDecorateReduction interface
			return new CompositeReduction(this, reduction);
		}


		//..........................................................

		private double[] PrepareWork(RealPointer p)
		{
			DoubleArray da = p.Body as DoubleArray;
			int pos = p.Index;
			int step = p.Step;

			// A pointer at the start of a plain double array with unit step is read directly.
			// Otherwise initialDimension values are copied into work.
			if (da != null && pos == 0 && step == 1)
				return (double[])da.Data;

			if (work == null)
				work = new double [initialDimension];
			VectorAlgebra.Assign(work, 0, 1, p.Body, pos, step, initialDimension);
			return work;
		}

		/// <summary>
		/// All compounds have its unit weight
		/// </summary>
		private void ApplySimpleReduction(RealPointer x, double[] y, int pos)
		{
			double[] data = PrepareWork(x);

			if (this.data != null)
			{
				for(int i = 0; i < reducedDimension; i++)
					y[pos++] = data[indices[i]] * this.data[i];
			}
			else
			{
				for(int i = 0; i < reducedDimension; )
					y[pos++] = data[indices[i++]];
			}
		}


		/// <summary>
		/// Variable weights are applied and summarized
		/// </summary>
		private void ApplyCompoundReduction(RealPointer x, double[] y, int pos)
		{
			double[] data = PrepareWork(x);
			double sum;

			// j walks the flattened slots across all compounds.
			for(int i = 0, j = 0; i < reducedDimension; i++)
			{
				sum = 0.0;
				int count = counts[i];
				while(count-- > 0)
					sum += data[indices[j]] * this.data[j++];

				y[pos++] = sum;
			}
		}

		/// <summary>
		/// Verify that the given indices refer to the initial variables
		/// </summary>
		private void EnsureDimension(Indexer indices, int count)
		{
			int dimension = initialDimension;
			for(int i = 0; i < count; i++)
			{
				int index = indices[i];
				if (index < 0 || index >= dimension)
					throw new ArgumentException
						("incorrect index of initial variable");
			}
		}

		//..........................................................

		public static CompositeReduction Compose(IReduction reduction,
			Indexer indices)
		{
			return Compose(reduction, indices, indices.Length);
		}

		public static CompositeReduction Compose(IReduction reduction,
			Indexer indices, int count)
		{
			// The compound's initial dimension is the reduced dimension of the inner reduction.
			return new CompositeReduction(reduction,
				new CompoundReduction(indices,
				reduction.ReducedDimension, count));
		}

		public static CompositeReduction Compose(IReduction reduction,
			CompoundVariable[] variables)
		{
			return Compose(reduction, variables, variables.Length);
		}

		public static CompositeReduction Compose(IReduction reduction,
			CompoundVariable[] variables, int count)
		{
			return new CompositeReduction(reduction,
				new CompoundReduction(variables,
					reduction.ReducedDimension, count));
		}
	}
}
