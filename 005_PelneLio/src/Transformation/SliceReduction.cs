using System;
using Bravania.Util;
namespace PelneLio.Transformation {
	/// <summary>
	/// <c>SliceReduction</c> represents dimension reduction that makes one to one orthogonal correspondence between initial coordinates and reduced coordinates, getting some of them in arbitrary order.
	/// </summary>
	[Serializable]
	public sealed class SliceReduction: Reduction, IDecorateReduction {
		/// <summary>
		/// Initial coordinate i is added to reduced coordinate indices[i]. Several initial
		/// coordinates may share one reduced coordinate and are then summed; reduced coordinates
		/// that no index names receive nothing.
		/// </summary>
		private Indexer indices;
		private double[] point;

		/// <summary>
		/// Constructs a dimension reducing function which only selects some coordinates of argument vectors.
		/// </summary>
		/// <param name="t">The starting point to subtract from any points on all operations. If it is <c>RealPointer.Null</c> then the operation is considered to be linear.</param>
		/// <param name="reducedDimension">The dimension of target vectors.</param>
		/// <param name="indices">An array of indices defining selected coordinates.</param>
		/// <remarks>
		/// <paramref name="indices"></paramref>[i] determines a coordinate of initial vector assigned to <code>i</code>-th coordinate of reduced vector.
		/// </remarks>
		public SliceReduction(RealPointer t, int reducedDimension, Indexer indices): this(t, reducedDimension, indices, indices.Length) {
		}
		/// <summary>
		/// Constructs a dimension reducing function which only selects some coordinates of argument vectors.
		/// </summary>
		/// <param name="t">The starting point to subtract from any points on all operations. If it is <c>RealPointer.Null</c> then the operation is considered to be linear.</param>
		/// <param name="reducedDimension">The dimension of target vectors.</param>
		/// <param name="indices">An array of indices defining selected coordinates.</param>
		/// <param name="count">The number of selected coordinates.</param>
		/// <remarks>
		/// <paramref name="indices"></paramref>[i] determines a coordinate of initial vector assigned to <code>i</code>-th coordinate of reduced vector.
		/// </remarks>
		public SliceReduction(RealPointer t, int reducedDimension, Indexer indices, int count) {
			Reduction.EnsureDimensions(count, reducedDimension);
			point = new double[reducedDimension];
			// The translation lives in the reduced space and has reducedDimension entries. With
			// RealPointer.Null it stays zero, and ReducePoint then matches ReduceVector.
			if (t != RealPointer.Null)
				VectorAlgebra.Assign(point, 0, 1, t.Body, t.Index, t.Step, reducedDimension);
			// The given indices are copied into a new indexer of count entries, so
			// InitialDimension equals count.
			this.indices = Indexer.NewIndexer(reducedDimension - 1, count);
			for (var i = 0; i < count; ++i) {
				int j;
				// Every target must lie in [0, reducedDimension); otherwise the reduce methods
				// would write outside the reduced slot range.
				if ((j = indices[i]) < 0 || j >= reducedDimension)
					throw new ArgumentException("Icorrect index mapping");
				this.indices[i] = j;
			}
		}

		/// <value>An array of indices defining selected coordinates.</value>
		public Indexer Indices {
			get {
				return indices;
			}
		}
		/// <value>An array of doubles considered as starting point subtracted from argument vectors during all operations.</value>
		public double[] Translation {
			get {
				return point;
			}
		}
		/// <value>The dimension of vectors this reduction transforms.</value>
		public override int InitialDimension {
			get {
				return indices.Length;
			}
		}
		/// <value>The dimension of target vectors the reduction gives.</value>
		public override int ReducedDimension {
			get {
				return point.Length;
			}
		}
		/// <summary>
		/// Applies the dimensionality reduction to a point.
		/// </summary>
		/// <param name="x">The pointer to the point to reduce.</param>
		/// <param name="y">The array to store the reduced point.</param>
		/// <param name="pos">The position in <paramref name="y"></paramref> to start writing the result from.</param>
		public override void ReducePoint(RealPointer x, double[] y, int pos) {
			// The result starts from the translation and coordinates are added onto it, so a point
			// maps to Translation plus its summed selected coordinates.
			Array.Copy(point, 0, y, pos, point.Length);
			var n = indices.Length;
			int i = 0;
			while (i < n) {
				// x moves by its own step, so exactly InitialDimension values are read.
				y[pos + indices[i]] += x.Value;
				++i;
				x.Next();
			}
		}
		/// <summary>
		/// Applies the dimensionality reduction to a vector in terms of a <c>RealPointer</c>.
		/// </summary>
		/// <param name="u">The vector of higher dimension.</param>
		/// <param name="v">The array to store the result vector of lower dimension.</param>
		/// <param name="pos">The position in <paramref name="v"></paramref> to start writing the result from.</param>
		public override void ReduceVector(RealPointer u, double[] v, int pos) {
			// Clearing is required because coordinates accumulate with +=. Vectors get no
			// translation.
			Array.Clear(v, pos, point.Length);
			var n = indices.Length;
			int i = 0;
			while (i < n) {
				v[pos + indices[i]] += u.Value;
				++i;
				u.Next();
			}
		}
		/// <summary>
		/// Clones the reduction.
		/// </summary>
		/// <returns>An independent reduction identical to this one.</returns>
		public override object Clone() {
			var r = (SliceReduction)base.Clone();
			// Indices and translation are copied so the clone shares neither array with this
			// instance.
			r.indices = (Indexer)indices.Clone();
			r.point = (double[])point.Clone();
			return r;
		}

		/// <summary>
		/// Decorates a given reduction function.
		/// </summary>
		/// <param name="reduction">The reduction to apply.</param>
		/// <returns>A composite reduction which applies this reduction to arguments of the target reduction.</returns>
		public IReduction Decorate(IReduction reduction) {
			return new CompositeReduction(this, reduction);
		}
	}
}
