/*
 * Stores a banded matrix row by row: each row holds BandWidth = lowerWidth + upperWidth + 1
 * consecutive band entries, starting at column i - lowerWidth. In Toeplitz mode one shared row
 * serves every row. Pos maps (i, j) into this storage. Multiply and MultiplyT walk the same layout
 * and shorten bands that run past the matrix edges. Compose builds the symmetric banded result a*A
 * + b*M*P*M^T with one of three routines, chosen by whether P is given and whether this matrix is
 * Toeplitz.
 */
using System;
using PelneLio;
using Bravania.Util;

namespace Bravania.Matrices {
	// 
	// Represents band matrix in raw format, i.e. is main diagonal passed
	// along with connected to it diagonals. For simplicity band cannot be
	// non continuous (i.e. should not contain gaps).
	//

	[Serializable]
	public sealed class BandedMatrix : RealBandedMatrix {
		public BandedMatrix (int nRows, int bandWidth) : this(nRows, bandWidth, false) { }
		/// <summary>
		/// Toeplitz storage needs only bandWidth values because every row reuses the same band.
		/// Math.Max keeps the allocation size non-negative, so a negative width reaches the width
		/// checks in the base constructors.
		/// </summary>
		public BandedMatrix (int nRows, int bandWidth, bool toeplitz)
			: this(new DoubleArray(Math.Max(toeplitz ? bandWidth : nRows * bandWidth, 0)), nRows, bandWidth, toeplitz)
		{ }
		/// <summary>
		/// Builds a matrix with no sub-diagonals whose band starts on the diagonal, so nColumns =
		/// nRows + bandWidth - 1. For example, 3 rows and bandWidth 2 give a 3 x 4 matrix with
		/// upperWidth 1, which is the shape Compose requires.
		/// </summary>
		public BandedMatrix (RealArray entries, int nRows, int bandWidth, bool toeplitz)
			: this(entries, nRows, nRows + bandWidth - 1, 0, bandWidth - 1, toeplitz)
		{ }

		public BandedMatrix (int nRows, int nColumns, int lowerWidth, int upperWidth)
			: this(nRows, nColumns, lowerWidth, upperWidth, false) {}
		public BandedMatrix (int nRows, int nColumns, int lowerWidth, int upperWidth, bool toeplitz)
			: this(new DoubleArray(Math.Max((toeplitz ? 1 : nRows) * (lowerWidth + upperWidth + 1), 0)),
				nRows, nColumns, lowerWidth, upperWidth, toeplitz) {}
		public BandedMatrix (RealArray entries, int nRows, int nColumns, int lowerWidth, int upperWidth, bool toeplitz)
			: base(entries, nRows, nColumns, lowerWidth + upperWidth + 1, toeplitz)
		{
			// The base constructor only checks the sum, so widths such as -1 and 1, whose band
			// width is 1, are caught here.
			if (lowerWidth < 0 || upperWidth < 0)
				throw new ArgumentException("Negative width of lower or upper band of the matrix");
			this.lowerWidth = lowerWidth;
			this.upperWidth = upperWidth;
		}

		public int LowerWidth {
			get { return lowerWidth; }
		}

		public int UpperWidth {
			get { return upperWidth; }
		}

		// Navigation

		public override int Pos (int i, int j) {
			// j becomes the offset within row i's band, because row i starts at column i -
			// lowerWidth. With lowerWidth 1 and BandWidth 4, element (3, 4) gives offset 2 and
			// position 3 * 4 + 2 = 14, or just 2 in Toeplitz mode; positions outside the band give
			// -1.
			j -= i - lowerWidth;
			if (j >= 0 && j < BandWidth) {
				if (!Toeplitz)
					i *= BandWidth;
				else
					i = 0;
				return i + j;
			}
			return -1;
		}

		/// <summary>
		/// Computes target = M * source one row at a time, taking the inner product of the row's
		/// stored band with the source slice that band covers.
		/// </summary>
		public override void Multiply (RealVector source, RealVector target) {
			EnsureAlgebraic();
			source.EnsureLength(NColumns);
			target.EnsureLength(NRows);

			RealArray entries = Entries;
			int nRows = NRows;
			int lowerWidth = this.lowerWidth;
			// Rows past topIndex have bands that reach beyond the last column, so their runs are
			// shortened.
			int topIndex = NColumns - upperWidth - 1;
			int bandWidth = BandWidth;
			int inc = Toeplitz ? 0 : bandWidth;
			RealPointer pt = target.Pointer();
			RealPointer ps = source.Pointer();

			int i = 0;
			while (i < nRows) {
				int l = bandWidth;
				int j = inc * i;
				int t = i - lowerWidth;
				// A negative t means the band begins left of column 0, so its first -t entries are
				// skipped. With lowerWidth 1 and BandWidth 3, row 0 uses offsets 1 and 2 against
				// source[0] and source[1].
				if (t < 0) {
					l += t;
					j -= t;
				}
				if (i > topIndex)
					l -= i - topIndex;
				pt.Value = entries.InnerProduct(j, 1, ps, l);
				// The source window moves right by one column per row only once the band start has
				// reached column 0, which keeps ps at column max(t, 0).
				if (t >= 0)
					ps.Next();
				i++;
				pt.Next();
			}
		}

		/// <summary>
		/// Computes target = M^T * source column by column, reading column i down the rows that
		/// contain it. Each step to the next row moves forward one row stride and back one band
		/// offset, hence the increment inc - 1.
		/// </summary>
		public override void MultiplyT (RealVector source, RealVector target) {
			EnsureAlgebraic();
			source.EnsureLength(NRows);
			target.EnsureLength(NColumns);

			RealArray entries = Entries;
			int nColumns = NColumns;
			int upperWidth = this.upperWidth;
			// Columns past bottomIndex extend below the last row and get shorter runs.
			int bottomIndex = NRows - lowerWidth - 1;
			int bandWidth = BandWidth;
			int inc = Toeplitz ? 0 : bandWidth;
			RealPointer pt = target.Pointer();
			RealPointer ps = source.Pointer();

			int i = 0;
			while (i < nColumns) {
				int l = bandWidth;
				int j = l;
				// The first row containing column i is t = i - upperWidth, where the column sits
				// at the band's last offset, BandWidth - 1. For t < 0 the walk starts at row 0,
				// offset BandWidth - 1 + t, and covers -t fewer rows; with both widths 1, column 0
				// reads positions 1 and 3, i.e. rows 0 and 1.
				int t = i - upperWidth;
				if (t < 0) {
					l += t; j += t;
				}
				else
					j += inc * t;
				if (i > bottomIndex) l -= i - bottomIndex;
				// j - 1 is the starting position; in Toeplitz mode the increment -1 walks
				// backwards through the shared row.
				pt.Value = entries.InnerProduct(j - 1, inc - 1, ps, l);
				if (t >= 0)
					ps.Next();
				i++;
				pt.Next();
			}
		}

		//
		// Computes B := a * A + b * M * P * M^T where M is this matrix,
		// a, b - reals, A, B - SymBandedMatrixes and P is a diagonal matrix
		// with the main diagonal stored in P as vector. P can be null which
		// is equivalent to assignment P = identity matrix I.
		//
		// User should ensure that number of lines of A, B and this matrix are
		// the same, lowerWidth = 0, NColumns = NRows + upperWidth,
		// B.BandWidth >= A.BandWidth and B.BandWidth >= BandWidth.
		//
		public void Compose (double a, double b, SymBandedMatrix A, RealVector P, SymBandedMatrix B) {
			EnsureAlgebraic();
			A.EnsureAlgebraic();
			B.EnsureAlgebraic();
			// These shape rules ensure that every row's band lies fully inside the columns, which
			// the routines below rely on. They also ensure that B's band is wide enough for both
			// A's band and the product's band.
			if (NRows != A.NRows || NRows != B.NRows || lowerWidth != 0 ||
				NColumns != NRows + upperWidth || B.BandWidth < A.BandWidth ||
				B.BandWidth < BandWidth)
			{
				throw new ArgumentException("Cannot compose incompatible matrices");
			}
			// Optimize
			if (NRows == 0) return;
			// P takes precedence; the weighted routine handles Toeplitz storage through a zero row
			// increment, while the Toeplitz shortcut is used only when P is null.
			if (P != null)
				DoCompose(a, b, A, P, B);
			else if (Toeplitz)
				DoComposeTz(a, b, A, B);
			else 
				DoCompose(a, b, A, B);
		}

		/// <summary>
		/// Fills B's row p, diagonal i, with b times the overlap of rows p and p + i of this
		/// matrix, plus a times A's entry on that diagonal. With lowerWidth 0, row p holds columns
		/// p..p+BandWidth-1, so the two rows share BandWidth - i columns, starting at offset i of
		/// row p and offset 0 of row p + i.
		/// </summary>
		private void DoCompose (double a, double b, SymBandedMatrix A, SymBandedMatrix B) {
			// B is written with a row stride equal to its band width, so its storage must be per
			// row even if it was Toeplitz.
			B.Expand();
			int nRows = B.NRows;
			int aBandWidth = A.BandWidth;
			int bBandWidth = B.BandWidth;
			int bandWidth = BandWidth;
			int aInc = A.Toeplitz ? 0 : aBandWidth;
			int inc = Toeplitz ? 0 : bandWidth;

			RealArray entries = Entries;
			RealPointer pa = A.Entries.Pointer();
			RealPointer pb = B.Entries.Pointer();

			int j, i, k, l, p, q;
			j = i = k = l = p = q = 0;
			while (p < nRows) {
				pa.Reset(q, 1);
				pb.Reset(j, 1);
				// Near the bottom, diagonals that would point past the last row are not written.
				k = Math.Min(bBandWidth, nRows - p);
				i = 0;
				int n = l;
				while (i < k) {
					double v = entries.InnerProduct(l + i, 1, n, 1, bandWidth - i) * b;
					// A's band may be narrower than B's; beyond it only the product contributes.
					if (i < aBandWidth) {
						v += pa.Value * a;
						pa.Next();
					}
					pb.Value = v;
					i++; n += inc; pb.Next();
				}
				// In Toeplitz storage, l and q advance by zero, so every row reads the same shared
				// band.
				p++; l += inc; q += aInc; j += bBandWidth;
			}
		}

		/// <summary>
		/// Same as the unweighted routine, except that each product term is weighted by P at the
		/// column it comes from.
		/// </summary>
		private void DoCompose (double a, double b, SymBandedMatrix A, RealVector P, SymBandedMatrix B) {
			P.EnsureLength(NRows);
			B.Expand();
			int nRows = B.NRows;
			int aBandWidth = A.BandWidth;
			int bBandWidth = B.BandWidth;
			int bandWidth = BandWidth;
			int aInc = A.Toeplitz ? 0 : aBandWidth;
			int inc = Toeplitz ? 0 : bandWidth;

			RealArray entries = Entries;
			RealPointer pa = A.Entries.Pointer();
			RealPointer pb = B.Entries.Pointer();
			RealPointer pp = P.Pointer();

			int j, i, k, l, p, q;
			j = i = k = l = p = q = 0;
			while (p < nRows) {
				pa.Reset(q, 1);
				pb.Reset(j, 1);
				k = Math.Min(bBandWidth, nRows - p);
				i = 0;
				int n = l;
				while (i < k) {
					double v = entries.InnerProduct(l + i, 1, n, 1, pp, bandWidth - i) * b;
					if (i < aBandWidth) {
						v += pa.Value * a;
						pa.Next();
					}
					pb.Value = v;
					i++; n += inc; pb.Next(); pp.Next();
				}
				// For entry (p, p + i), pp sits at P[p + i], the column where the two rows'
				// overlap begins. After k diagonals it is at P[p + k], and shifting by 1 - k
				// returns it to P[p + 1] for the next row.
				pp.Shift(1 - k);
				p++; l += inc; q += aInc; j += bBandWidth;
			}
		}

		/// <summary>
		/// With a Toeplitz matrix and the shape Compose enforces, each diagonal j of the product
		/// has one value for all rows, computed once from the shared row. That value is combined
		/// with A row by row, or stored once when A and B are both Toeplitz, so B stays compact.
		/// </summary>
		private void DoComposeTz (double a, double b, SymBandedMatrix A, SymBandedMatrix B) {
			// Expansion happens before bInc is read, so a Toeplitz B that receives a non-Toeplitz
			// A is written with a full row stride.
			if (!A.Toeplitz) B.Expand();

			int nRows = B.NRows;
			int aBandWidth = A.BandWidth;
			int bBandWidth = B.BandWidth;
			int bandWidth = BandWidth;
			int aInc = A.Toeplitz ? 0 : aBandWidth;
			int bInc = B.Toeplitz ? 0 : bBandWidth;

			RealArray entries = Entries;
			RealPointer pa = A.Entries.Pointer();
			RealPointer pb = B.Entries.Pointer();
			int i, j;
			j = 0;
			while (j < bBandWidth) {
				double v = entries.InnerProduct(0, 1, j, 1, bandWidth - j) * b;
				if (aInc == 0) {
					v += (j < aBandWidth ? pa.Value * a : 0);
					pa.Next();
					if (bInc == 0) {
						pb.Value = v;
						pb.Next();
					}
					else
						VectorAlgebra.Assign(pb.Reset(j, bInc), v, nRows - j);
				}
				else {
					i = 0;
					pa.Reset(j, aInc);
					pb.Reset(j, bInc);
					while (i < nRows - j) {
						pb.Value = v + (j < aBandWidth ? pa.Value * a : 0);
						i++; pa.Next(); pb.Next();
					}
				}
				j++;
			}
		}

		#region Attributes

		/// <summary>
		/// Numbers of diagonals stored below and above the main diagonal.
		/// </summary>
		private int lowerWidth, upperWidth;
		#endregion
	}
}
