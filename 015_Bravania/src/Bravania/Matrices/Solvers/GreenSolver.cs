/*
 * Solves linear systems for a dense n-by-m matrix whose row count may not exceed its column count,
 * by splitting the matrix into blocks. Factorize gives the trailing m−n columns to a
 * RealTransformer and reads its Range l. It then applies the transformer to the leading blocks and
 * factorizes the trailing (n−l)-square block with an inner RealDenseSolver. Solve and XYProduct
 * reuse both helpers after calling EnsureFactorized. Each instance keeps its own pair of helpers:
 * the default constructor creates them, while the two-argument constructor and Clone store clones.
 */
using System;
using PelneLio;
using Bravania.Util;

namespace Bravania.Matrices.Solvers
{
    [Serializable]
    public sealed class GreenSolver : RealDenseSolver
    {
        /// <summary>
        /// Inner solver for the trailing square block that remains after the transformation;
        /// Factorize assigns its Matrix and Solve and XYProduct call it.
        /// </summary>
        private RealDenseSolver solver;
        /// <summary>
        /// Acts on the trailing m−n columns. Its Range l sets where the blocks split, and Solve and
        /// XYProduct apply its transformations again.
        /// </summary>
        private RealTransformer transformer;

        //---------------------------------------------------------------------
        public GreenSolver() : base(false)
        {
            solver = new CrautSolver();
            transformer = new ReflectionSolver();
        }

        public GreenSolver(RealDenseSolver solver, 
            RealTransformer transformer) : base(false)
        {
            // Clones are stored, so this solver does not share its helpers with the instances the
            // caller passed in.
            this.solver = (RealDenseSolver)solver.Clone();
            this.transformer = (RealTransformer)transformer.Clone();
        }

        public GreenSolver(int nRows, int nColumns) : this()
        {
            Matrix = new DenseMatrix(nRows, nColumns);
        }

        public GreenSolver(RealArray entries, int nRows, int nColumns) : this()
        {
            Matrix = new DenseMatrix(entries, nRows, nColumns);
        }

        public GreenSolver(DenseMatrix matrix) : this()
        {
            Matrix = matrix;
        }

        //---------------------------------------------------------------------
        public override object Clone()
        {
            // The helpers are cloned explicitly so that the copy and this solver do not work on
            // the same inner solver or transformer.
            GreenSolver solver = (GreenSolver)base.Clone();
            solver.solver = (RealDenseSolver)this.solver.Clone();
            solver.transformer = (RealTransformer)this.transformer.Clone();
            return solver;
        }

        public override void Clear()
        {   base.Clear();
            // The helpers are cleared along with the base state, so no factorization of an earlier
            // matrix stays in them.
            solver.Clear();
            transformer.Clear();
        }

        protected override void Attach(DenseMatrix matrix)
        {   base.Attach(matrix);
            // A null matrix is accepted. Otherwise a matrix with more rows than columns is
            // rejected, because Factorize takes a block of m−n columns beside the leading n×n
            // block.
            if ( matrix != null && matrix.NRows > matrix.NColumns )
                throw new ArgumentException("The rows number " + matrix.NRows + 
                    " exceeds columns number " + matrix.NColumns);
        }

        //---------------------------------------------------------------------
        public double ReductionAccuracy
        {
            get { return transformer.ReductionAccuracy; }
            set { transformer.ReductionAccuracy = value; }
        }

        public OrthonormalBase TransformationNullSpace
        {
            get { return transformer.NullSpace; }
        }

        public int TransformationDefect
        {
            // The number of vectors in the transformer's null-space base.
            get { return transformer.NullSpace.Count; }
        }

        public bool TransformationBalanced
        {
            get { return transformer.Balanced; }
            set { transformer.Balanced = value; }
        }

        //---------------------------------------------------------------------
        public override RealDirectSolver Factorize()
        {
            // Returns at once when already factorized, so a repeated call does not transform the
            // blocks a second time.
            if ( Factorized ) return this;
            DenseMatrix matrix = Matrix;
            matrix.Lock();

            // Example: n = 3, m = 5 gives the transformer a 3×2 block. If its Range l is 2, the
            // inner solver gets the 1×1 block at row 2, column 2.
            int n = matrix.NRows, m = matrix.NColumns;
            transformer.Matrix = matrix.Submatrix(0, n, n, m - n);
            transformer.Factorize();
            int l = transformer.Range;
            // Both transformations run after transformer.Factorize, because that call sets the
            // Range l used to choose the columns here.
            transformer.TransformT(matrix.Submatrix(0, 0, n, n));
            transformer.Transform(matrix.Submatrix(0, l, n, n - l));
            solver.Matrix = matrix.Submatrix(l, l, n - l, n - l);
            // The finally block records the inner solver's state even when its Factorize throws.
            // This solver therefore reports factorized only if the inner block was factorized.
            try { solver.Factorize(); }
            finally { SetFactorized(solver.Factorized); }

            return this;
        }

        //---------------------------------------------------------------------
        public override void Solve(RealVector source, RealVector target)
        {
            EnsureFactorized();
            
            DenseMatrix matrix = Matrix;
            int n = matrix.NRows, m = matrix.NColumns, l = transformer.Range;
            
            // The source needs n entries and the target m. Unless they are the same vector, the
            // first n source entries are copied into the target, and the rest of the method works
            // on the target alone.
            source.EnsureLength(n);
            target.EnsureLength(m);
            if ( source != target ) target.Assign(source, n);
            // v1 covers the n−l entries starting at l, which the inner solver handles. v2 covers
            // the m−n entries starting at n.
            RealVector v1 = target.Subvector(l, 1, n - l),
                        v2 = target.Subvector(n, 1, m - n);

            // Each step reads what the previous one wrote, so the order is fixed. v2 must receive
            // the first l transformed entries before they are zeroed, and v1 must be solved before
            // it updates v2 through the upper-right block.
            transformer.Transform(target);
            v2.Assign(target, l);
            solver.Solve(v1, v1);
            matrix.Submatrix(0, l, l, n - l).AddMul(-1.0, v1, v2);
            target.Assign(0.0, l);
            transformer.TransformT(target);
            transformer.BackSubstitution(v2, v2);
        }

        public override double XYProduct(RealVector x, RealVector y)
        {
            EnsureFactorized();
            int n = Matrix.NRows, l = transformer.Range;

            x.EnsureLength(n);
            // With no y, x itself is transformed and so overwritten. Otherwise x is copied into y
            // and only y changes.
            if ( y == null ) y = x;
            else
            {
                y.EnsureLength(n);
                y.Assign(x, n);
            }

            transformer.Transform(y);
            // The result is the inner solver's product on the n−l entries of y from index l, with
            // null passed as the second vector.
            return solver.XYProduct(y.Subvector(l, 1, n - l), null); 
        }
    }
}
