using System;
using Bravania.Util;
using PelneLio.Mining;
namespace PelneLio.Transformation {
	/// <summary>
	/// <c>UniscaleReduction</c> represents dimension reduction function which transforms to lesser dimension by scaling coordinates by the same coefficient. It is obtained by a common translation the specified origin vector and scaling by the specified coefficient.
	/// </summary>
	[Serializable]
	public sealed class UniscaleReduction: OriginReduction {
		/// <summary>
		/// All coordinates are scaled by the same factor, so distances are multiplied by scale and
		/// shapes are kept.
		/// </summary>
		private double scale;

		/// <summary>
		/// Constructs a dimension reduction with a given initial point for translation and a real coefficient for scaling.
		/// </summary>
		/// <param name="origin">The starting point to subtract from any vectors before the scale operation. If it is <c>RealPointer.Null</c> then the operation is considered to be linear.</param>
		/// <param name="scale">The scaling factor.</param>
		/// <param name="dimension">The maximum dimension of vectors or points the reduction transforms. The dimensions of target vectors will be less or equal to <paramref name="dimension"></paramref>.</param>
		/// <param name="count">A supplementary variable for defining reductions.</param>
		public UniscaleReduction(RealPointer origin, double scale, int dimension, int count) : base(origin, dimension, count) {
			this.scale = scale;
		}

		/// <value>The scaling factor.</value>
		public double Scale {
			get {
				return scale;
			}
		}
		/// <summary>
		/// Applies the dimensionality reduction to a point.
		/// </summary>
		/// <param name="x">The pointer to the point to reduce.</param>
		/// <param name="y">The array to store the reduced point.</param>
		/// <param name="pos">The position in <paramref name="y"></paramref> to start writing the result from.</param>
		public override void ReducePoint(RealPointer x, double[] y, int pos) {
			// The dimension is the origin length, so exactly that many coordinates are read from
			// x.
			var dim = Origin.Length;
			if (NeedTranslation) {
				int i = 0;
				while (i < dim) {
					// Translation comes before scaling. With origin (1, 2) and scale 0.5, the
					// point (3, 6) maps to (1, 2).
					y[pos++] = scale*(x.Value - Origin[i++]);
					x.Next();
				}
			} else
				VectorAlgebra.Assign(y, pos, 1, x.Body, x.Index, x.Step, scale, dim);
		}
		/// <summary>
		/// Applies the dimensionality reduction to a vector in terms of a <c>RealPointer</c>.
		/// </summary>
		/// <param name="u">The vector of higher dimension.</param>
		/// <param name="v">The array to store the result vector of lower dimension.</param>
		/// <param name="pos">The position in <paramref name="v"></paramref> to start writing the result from.</param>
		public override void ReduceVector(RealPointer u, double[] v, int pos) {
			// Vectors are only scaled, never translated.
			VectorAlgebra.Assign(v, pos, 1, u.Body, u.Index, u.Step, scale, Origin.Length);
		}
		/// <summary>
		/// Stretches the origin point by the reduction for a given position pointer.
		/// </summary>
		/// <param name="p">The pointer defining the stretch direction.</param>
		/// <returns>The stretched reduction.</returns>
		public override IReduction Stretch(RealPointer p) {
			var r = new ScaleReduction(NeedTranslation ? new RealPointer((RealArray)Origin) : RealPointer.Null, p, Origin.Length, Count);
			// The per-coordinate scales derived from p are multiplied in place by this factor, so
			// the uniform scale carries into the stretched reduction.
			VectorAlgebra.Mul(r.ScaleVector, 0, 1, scale, Origin.Length);
			return r;
		}
		/// <summary>
		/// Performs equispaced (in-place) variant of calculations.
		/// </summary>
		/// <param name="x">The current range of values to modify.</param>
		/// <param name="pos">The position corresponding to the coordinate of the vector related to origin.</param>
		/// <param name="affine"><c>true</c> if the linear operator involves a translation.</param>
		public override void Reduce(double[] x, int pos, bool affine) {
			var o = Origin;
			var dim = o.Length;
			// Translation applies only when the affine form is requested and an origin is present;
			// otherwise the range is only scaled.
			if (affine && NeedTranslation) {
				int i = 0;
				while (i < dim) {
					x[pos] = scale*(x[pos] - o[i++]);
					++pos;
				}
			} else
				VectorAlgebra.Mul(x, pos, 1, scale, dim);
		}
		/// <summary>
		/// Builds the instance of <c>UniscaleReduction</c>.
		/// </summary>
		/// <param name="vectors">The vector container.</param>
		/// <returns>The instance of <c>UniscaleReduction</c> built by the specified vectors.</returns>
		public static UniscaleReduction Build(IRealVectorCollection vectors) {
			return Build(BoundingBox.Build(vectors), vectors.Dimension);
		}

		/// <summary>
		/// Builds an instance of <c>UniscaleReduction</c> by the specified <a href="../Mining/BOUNDINGBOX.html">BoundingBox</a>.
		/// </summary>
		/// <param name="box">The bounding box to use for the origin point and the scale calculation.</param>
		/// <param name="dimension">The dimension of vectors.</param>
		/// <returns>The instance of <c>UniscaleReduction</c> built by the specified box.</returns>
		public static UniscaleReduction Build(BoundingBox box, int dimension) {
			// The box may have more coordinates than dimension; the extra ones are ignored.
			if (box.Dimension < dimension)
				throw new ArgumentException("Not enough dimensionality of bounding box");
			// The factor is one over the widest side, so after centring on the box mean the widest
			// coordinate range spans 1; widths 4 and 10 give 0.1. If every width is zero, the
			// factor is 1 rather than a division by zero.
			var scale = 0.0;
			for (var j = 0; j < dimension; ++j)
				scale = Math.Max(scale, box.Width(j));
			return new UniscaleReduction(new RealPointer((RealArray)box.Mean), scale == 0 ? 1 : 1/scale, dimension, box.Count);
		}
	}
}
