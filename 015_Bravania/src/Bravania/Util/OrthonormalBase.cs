/*
 * Keeps a growing set of unit vectors of one dimension in a single RealArray, one slot of
 * dimension entries per vector, while lengths records how many leading entries of each vector are
 * used. Orthogonalize subtracts from a vector its projections onto the stored vectors, one after
 * another. Add normalizes and appends a vector but does not orthogonalize it, so the set stays
 * orthonormal only if callers orthogonalize before adding.
 */
using System;
using PelneLio;

namespace Bravania.Util {
	[Serializable]
	public sealed class OrthonormalBase : ICloneable {
		public OrthonormalBase (double epsilon, int dimension, int capacity) {
			this.dimension = dimension;
			if (dimension < 0)
				throw new ArgumentException("Negative dimension of vectors is requested.");
			capacity = Math.Max(Math.Min(capacity, 0), dimension);
			entries = RealArray.NewArray(epsilon, dimension * capacity);
			lengths = Indexer.NewIndexer(dimension, capacity);
		}

		public int Dimension {
			get { return dimension; }
		}

		public int Count {
			get { return count; }
		}

		public RealVectors Vectors {
			get { return new RealVectors(entries, dimension, count); }
		}

		/// <summary>
		/// Returns the free slot after the stored vectors without counting it; Add later writes
		/// into this same slot.
		/// </summary>
		public RealVector NewVector () {
			ExtendCapacity();
			return entries.Vector(count * dimension, 1, dimension);
		}

		/// <summary>
		/// Grows storage by one slot, and only when every slot is in use.
		/// </summary>
		private void ExtendCapacity () {
			if (count == lengths.Length) {
				entries.Resize((count + 1) * dimension);
				lengths.Resize(count + 1);
			}
		}

		public void Orthogonalize (RealVector vector) {
			vector.EnsureLength(dimension);
			Orthogonalize(vector.Pointer());
		}

		public void Orthogonalize (RealPointer p) {
			RealPointer ep = entries.Pointer();
			int pos, i;
			pos = i = 0;
			while (i < count) {
				int n = lengths[i];
				// Each projection uses the vector as already reduced by earlier ones, over only
				// the first n entries that the stored vector covers.
				VectorAlgebra.Add(p, ep.Reset(pos, 1), -entries.InnerProduct(pos, 1, p, n), n);
				i++;
				pos += dimension;
			}
		}

		public bool Add (RealVector vector) {
			return Add(vector, vector.Length);
		}

		public bool Add (RealVector vector, int count) {
			// A full set of dimension vectors takes no more, and a zero-norm prefix cannot be
			// normalized; both cases return false.
			if (this.count == dimension)
				return false;
			count = Math.Min(count, dimension);
			double norm = vector.Norm(count);
			if (norm == 0)
				return false;
			ExtendCapacity();
			entries.Assign(this.count * dimension, 1,
				vector.Body, vector.StartIndex, vector.IncrementStep,
				1 / norm, count);
			lengths[this.count++] = count;
			return true;
		}

		public object Clone () {
			OrthonormalBase clone = (OrthonormalBase)MemberwiseClone();
			clone.entries = (RealArray)entries.Clone();
			clone.lengths = (Indexer)lengths.Clone();
			return clone;
		}

		#region Attributes

		private RealArray entries;
		private Indexer lengths;
		private int dimension;
		private int count;
		#endregion
	}
}
