/*
 * Adds a band width and a Toeplitz flag to the entry storage. In Toeplitz mode one band row is
 * shared by all rows, and Expand or Reuse(false) converts it to per-row storage.
 */
using System;
using PelneLio;
using Bravania.Util;

namespace Bravania.Matrices {
	//
	// Base class for all banded (but not necessarily SPD) matrices.
	//
	[Serializable]
	public abstract class RealBandedMatrix : RealMatrix {
		protected RealBandedMatrix (RealArray entries,
			int nRows, int nColumns, int bandWidth, bool toeplitz) : base(entries, nRows, nColumns)
		{
			if (bandWidth < 0)
				throw new ArgumentException("Negative band width " + bandWidth);
			entries.EnsureLength(toeplitz ? bandWidth : nRows * bandWidth);
			this.bandWidth = bandWidth;
			this.toeplitz = toeplitz;
		}

		#region Standard functionality

		public bool Toeplitz {
			get { return toeplitz; }
		}

		public int BandWidth {
			get { return bandWidth; }
		}

		public void Reuse () {
			Reuse(toeplitz);
		}

		/// <summary>
		/// Unlocks the matrix. When switching from Toeplitz to full storage it expands first, so
		/// every row keeps the shared values.
		/// </summary>
		public void Reuse (bool toeplitz) {
			Unlock();
			if (!toeplitz && this.toeplitz)
				Expand();
			this.toeplitz = toeplitz;
		}

		public void Expand () {
			int m = NRows;
			// With no rows, only the flag needs clearing.
			if (m == 0) { toeplitz = false; return; }
			if (!toeplitz) return;
			if (Entries.Length < m * bandWidth)
				Entries.Resize(m * bandWidth);
			RealPointer pa = Entries.Pointer();
			int j = 0;
			double t;
			// Each offset j of the shared row is copied down its column, with stride bandWidth,
			// into rows 1 to m-1.
			while (j < bandWidth) {
				t = pa.Reset(j, bandWidth).Value;
				VectorAlgebra.Assign(pa.Next(), t, m - 1);
				j++;
			}
			toeplitz = false;
		}

		#region Attributes

		private bool toeplitz;
		private int bandWidth;
		#endregion
		#endregion
	}
}
