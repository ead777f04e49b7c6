/*
 * Solves tridiagonal systems by Gaussian elimination without pivoting. Factorize overwrites the
 * band storage of a square BandedMatrix that has one lower and one upper diagonal, leaving pivot
 * reciprocals and scaled upper entries. Solve then runs a forward pass and a backward pass over
 * those stored values. The Matrix setter and Reuse both call Clear, so Factorize has to run again
 * after either.
 */
using System;
using PelneLio;

namespace Bravania.Matrices.Solvers
{
    [Serializable]
    public sealed class SweepSolver : RealDirectSolver
    {
        private BandedMatrix matrix;

        //---------------------------------------------------------------------
        public SweepSolver() {}

        public SweepSolver(int size, bool toeplitz)
        {
            Matrix = new BandedMatrix(size, size, 1, 1, toeplitz);
        }

        public SweepSolver(RealArray entries, int size, bool toeplitz)
        {
            Matrix = new BandedMatrix(entries, size, size, 1, 1, toeplitz);
        }

        public SweepSolver(BandedMatrix matrix)
        {
            Matrix = matrix;
        }

        //---------------------------------------------------------------------
        public override void Clear()
        {
            base.Clear();
            matrix = null;
        }

        /// <summary>
        /// Keeps the current matrix across Clear, which would otherwise set it to null, then calls
        /// the matrix's own Reuse with the given Toeplitz flag.
        /// </summary>
        public void Reuse(bool toeplitz)
        {
            BandedMatrix matrix = this.matrix;
            Clear();
            this.matrix = matrix;
            if ( matrix != null ) matrix.Reuse(toeplitz);
        }

        public BandedMatrix Matrix
        {
            get { return matrix; }

            set
            {
                // Clear runs first, so any factorization of the previous matrix is dropped before
                // the new matrix is checked.
                Clear();
                matrix = value;
                if ( matrix != null )
                {
                    matrix.EnsureSquareMatrix();
                    // Only tridiagonal matrices pass: exactly one sub-diagonal and one
                    // super-diagonal.
                    if ( matrix.LowerWidth != 1 || matrix.UpperWidth != 1 )
                        throw new ArgumentException(
                            "This is not a three-diagonal matrix");
                    matrix.Reuse();
                }
            }
        }

        public override int SourceSize
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return matrix.NRows; }
        }

        public override int TargetSize
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return matrix.NColumns; }
        }

        //---------------------------------------------------------------------
        public override RealDirectSolver Factorize()
        {
            if ( Factorized ) return this;
            matrix.Expand();
            matrix.Lock();
            
            int nRows = matrix.NRows;
            // An empty matrix counts as factorized, with nothing to compute.
            if ( nRows == 0 )
            {   SetFactorized(true);
                return this;
            }

            // Entries are read as consecutive triples per row (lower, diagonal, upper) from index
            // 0. eps is eight times the matrix epsilon and serves as a relative pivot threshold.
            double eps = matrix.Epsilon * 8.0, value, p = 0.0;
            RealPointer p_n = matrix.Entries.Pointer();
            // Row 0's lower entry lies outside the matrix and is set to zero. The pointer then
            // steps back so that each pass begins with Next onto a row's lower entry.
            p_n.Value = 0.0;
            p_n.Previous();
            int scope = matrix.NRows;
            double Tmm;                 
            while ( scope-- > 0 )
            {
                RealPointer n_tm2 = p_n.Next();
                // Pivot d = diagonal + lower·p, where p is minus the previous row's upper entry
                // divided by that row's pivot. Example: rows (0, 2, 1) and (1, 4, 0). Row 0 gives
                // d = 2 and p = −0.5; row 1 gives d = 4 − 0.5 = 3.5.
                value = n_tm2.Value * p;
                value += Tmm = p_n.Next().Value;
                // A pivot whose magnitude is no more than eps times the diagonal's magnitude is
                // treated as singular.
                if ( Math.Abs(value) <= Math.Abs(Tmm) * eps )
                    throw RealDirectSolver.IllPosedException();
                // The diagonal slot keeps 1/d and the upper slot is scaled by −1/d. That scaled
                // upper value becomes p for the next row.
                p_n.Value = value = 1.0 / value;
                p = p_n.Next().Mul(-value);
            }
            // Last row's upper slot, outside the matrix, is zeroed so that the first backward step
            // in Solve adds nothing.
            p_n.Value = 0.0;

            SetFactorized(true);
            return this;
        }

        //---------------------------------------------------------------------
        public override void Solve(
            RealVector source, RealVector target)
        {
            EnsureFactorized();

            int nRows = matrix.NRows;
            if ( nRows == 0 ) return;
            
            source.EnsureLength(nRows);
            target.EnsureLength(nRows);
            
            // The source and target may be the same vector, because each source entry is read
            // before the target entry at the same index is written.
            RealPointer p_s = source.Pointer(),
                        p_t = target.Pointer(),
                        p_iD = matrix.Entries.Pointer();
            
            double value = 0.0;
            // Forward each-other eliminatation:
            int scope = nRows;
            while ( scope-- > 0 )
            {   
                // Forward pass: y_i = (s_i − lower_i·y_{i−1})·(1/d_i). Row 0's zeroed lower entry
                // removes the missing predecessor. Shift(2) moves from a row's diagonal to the
                // next row's lower entry.
                value = p_s.Value - p_iD.Value * value;
                p_t.Value = value = value * p_iD.Next().Value;
                p_iD.Shift(2);
                p_s.Next(); 
                p_t.Next();
            }

            // Backward each-other elimination:
            value = 0.0;
            scope = nRows;
            while ( scope-- > 0 )
            {
                // Backward pass: x_i = y_i + (−upper_i/d_i)·x_{i+1}, walking from the end. The
                // pointer starts on the last row's zeroed upper slot, and Shift(−2) moves it to
                // the previous row's upper entry.
                RealPointer p = p_t.Previous();
                value = p.Add(p_iD.Previous().Value * value);
                p_iD.Shift(-2);
            }
        }
    }
}
