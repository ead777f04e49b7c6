/*
 * A symmetric square banded matrix that stores the diagonal and the BandWidth−1 diagonals above
 * it, BandWidth entries per row, or one shared row when Toeplitz. Pos maps any (i, j) onto that
 * storage by symmetry. Multiply uses the same layout to build each row's product from the stored
 * upper entries and the mirrored lower ones read from earlier rows.
 */
using System;
using Data = PelneLio;

namespace Bravania.Matrices
{
    [Serializable]
    public sealed class SymBandedMatrix : RealBandedMatrix
    {
        #region Creation

        public SymBandedMatrix(int size, int bandWidth) : this(size, bandWidth, false)
        {}

        /// <summary>
        /// A Toeplitz matrix needs only one band row; any other needs size × bandWidth entries.
        /// </summary>
        public SymBandedMatrix(int size, int bandWidth, bool toeplitz) : this(
            new Data.DoubleArray(toeplitz ? bandWidth : size * bandWidth), 
            size, bandWidth, toeplitz)
        {}

        public SymBandedMatrix(Data.RealArray entries, int size, int bandWidth, 
            bool toeplitz) : base(entries, size, size, bandWidth, toeplitz)
        {}
        #endregion
        #region Element/submatrix handling

        public override int Pos(int i, int j)
        {
            // Swapping makes i ≤ j, so both triangles map to the stored upper band. Example:
            // BandWidth 3 and (4, 2) becomes (2, 4), offset 2, position 2·3 + 2 = 8. An offset of
            // 3 or more returns −1.
            if ( j < i )
            {
                int k = i;
                i = j;
                j = k;
            }
            j -= i;
            if ( j < BandWidth )
                return Toeplitz ? j : i * BandWidth + j;
            else
                return -1;
        }
        #endregion
        #region Multiplication

        public override void Multiply(Data.RealVector source, Data.RealVector target)
        {
            EnsureAlgebraic();
            int nRows = NRows;
            if ( nRows == 0 ) return;
            source.EnsureLength(nRows);
            target.EnsureLength(nRows);

            Data.RealArray entries = Entries;
            Data.RealPointer p_target = target.Pointer(),
                             p_source = source.Pointer(0, -1);
            int BandWidth = this.BandWidth, width, toeplitz = Toeplitz ? 0 : BandWidth;
            for ( int i = 0, j = 0; i < nRows;
                i++, j += toeplitz, p_target.Next(), p_source.Previous() )
            {
                // width counts row i's super-diagonal entries that lie inside the matrix.
                width = Math.Min(BandWidth, nRows - i) - 1;
                // C# evaluates the first term first. Shift(−width) moves p_source to i+width for a
                // backward product over entries j+width down to j+1 (the upper part). Shift(width)
                // then returns it to i for the second term, which walks back over earlier rows
                // with entry stride 1−BandWidth (or 1 when Toeplitz) to collect the diagonal and
                // mirrored lower entries. Example: 4 rows, BandWidth 2, i = 3 gives width 0, and
                // the second term pairs entries 6 and 5 with source entries 3 and 2.
                p_target.Value =
                    entries.InnerProduct( j + width, -1, p_source.Shift(-width), width) +
                    entries.InnerProduct(j, 1 - toeplitz, p_source.Shift(width),
                                Math.Min(i + 1, BandWidth));
            }
        }


        /// <summary>
        /// The matrix is symmetric, so the transposed product equals the plain one.
        /// </summary>
        public override void MultiplyT(Data.RealVector source, Data.RealVector target)
        {
            Multiply(source, target);
        }
        #endregion
    }

}
