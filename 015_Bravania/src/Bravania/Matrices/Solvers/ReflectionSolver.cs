using System;

using PelneLio;
using Bravania.Util;

namespace Bravania.Matrices.Solvers
{
    /// <summary>
    /// High-accuracy solver based on Householder transformation. 
    /// </summary>
    /// <remarks>
    /// <para>
    /// See references for the Householder technique in
    /// </para>
    /// <para>
    /// M.J.Maron, R.J.Lopez, "Numerical analysis: a practical approach".
    /// -- Wadsworth Publishing Co., Belmont, CA, 1991.
    /// </para>
    /// </remarks>
    [Serializable]
	public sealed class ReflectionSolver : RealTransformer
	{
        /// <summary>
        /// Holds the reduced diagonal value of each pivot. It lives apart from the matrix because
        /// the matrix diagonal holds the first entry of each Householder vector.
        /// </summary>
        private RealArray diagonal;
        
        /// <summary>
		/// Default constructor
		/// </summary>
		public ReflectionSolver() {}
        
        /// <summary>
        /// Constructor with size settings
        /// </summary>
        /// <param name="nRows">number of rows</param>
        /// <param name="nColumns">number of columns</param>
        public ReflectionSolver(int nRows, int nColumns): base()
        { this.Matrix = new DenseMatrix(nRows,nColumns); }

        /// <summary>
        /// Constructor with size and entries setting
        /// </summary>
        /// <param name="entries">underlying object of elements</param>
        /// <param name="nRows">number of rows</param>
        /// <param name="nColumns">number of columns</param>
        public ReflectionSolver(RealArray entries, int nRows, int nColumns): base()
        { this.Matrix = new DenseMatrix(entries,nRows,nColumns); }

        /// <summary>
        /// Constructor with a data matrix assignment
        /// </summary>
        /// <param name="matrix">a matrix of a linear operator
		/// to be transformed</param>
        /// <remarks>
        /// <para>For more clearing, the ctor processes any hard factorizing itself (the
		/// same as any public factorizing method). In contrast, manual assignment of the
		/// data matrix with <see cref="RealDenseSolver.Matrix"/>) does not matter something until
		/// some factorizing method would be called explicitly.</para>
        /// </remarks>
        public ReflectionSolver(DenseMatrix matrix) : base ()
        { this.Matrix = matrix; }

        /// <summary>
        /// Resets the solver fields
        /// </summary>
      	public override void Clear()
        {
            base.Clear();
            diagonal = null;
        }
		
        /// <summary>
        /// Transform the Form matrix into triangular one and store the 
        /// orthonormal basis into the same arrayed data.
        /// </summary>
        /// <remarks>
        /// Implements a Householder algorithm, see "Handbook".
        /// </remarks>
        protected override void DoFactorize()
        {
            DenseMatrix form = Matrix;
            RealArray residual = form.Entries;
            int nRows = form.NRows;
            int nColumns = form.NColumns;
            int minSize = Math.Min(nRows,nColumns);
            int rowStep = form.RowStep;
            int columnStep = form.ColumnStep;
            int startIndex = form.StartIndex;
            // Both tolerances are squared because Reflection.Construct compares its threshold with
            // a squared norm.
            double eps = form.Epsilon;
            eps *= eps;
            double prec = ReductionAccuracy;
            prec *= prec;
            
            diagonal = new DoubleArray(minSize);
            Reflection reflection = new Reflection();
            RealPointer ptr = residual.Pointer();
            // pos always addresses element (Range, k). It advances by rowStep only when column k
            // becomes a pivot, and by columnStep for every column.
            for(int k = 0, pos = startIndex; k < nColumns; k++) {
                double nrm;
                // Every row already holds a pivot, so each remaining column is dependent.
                if(Range == nRows)
                    nrm = 0;
                else {
                    ptr.Reset(pos,rowStep);
                    // Column k counts as dependent when its squared norm from row Range down is at
                    // most the squared norm of its reduced part above, times (nRows+Range)·eps² +
                    // accuracy².
                    nrm = reflection.Construct(ptr,nRows-Range,
                        residual.PreProduct(pos,-rowStep,pos,-rowStep,Range)
                        *((nRows+Range)*eps + prec));
                }
                if(nrm == 0)
                    PrepareNullVector(k);
                else {
                    // The column from row Range down now holds the Householder vector, so the
                    // reduced value is kept here.
                    this.diagonal[Range] = nrm;
                    // Only columns right of k are reflected; earlier ones are finished.
                    reflection.Reflect(residual,pos + columnStep,
                        rowStep,columnStep,nColumns-k-1);
                    // Pivot columns are packed left so that pivot i sits at (i,i). The dependent
                    // column there was already consumed by PrepareNullVector.
                    if(k != Range) {
                        residual.Assign(startIndex+Range*columnStep,rowStep,
                            startIndex+k*columnStep,rowStep,nRows);
                    }
                    pos += rowStep;
                    ColumnFactorized(k);
                }
                pos += columnStep;
            }
        }

        /// <summary>
        /// Implement the back-substitution.
        /// </summary>
        protected override void DoBackSubstitution(RealVector source,
                                          RealVector target)
        {
            DenseMatrix matrix = Matrix;
            // The triangle is solved from the bottom pivot up, dividing by the separate diagonal
            // values instead of the matrix diagonal.
            int last = Range-1;
            ForwardSubstitution(matrix.Entries,matrix.Pos(last,last),
                                -matrix.RowStep,-matrix.ColumnStep,
                                diagonal.Pointer(last,-1),
                                source.Pointer(last,-1),
                                target.Pointer(last,-1),Range);
        }

        /// <summary>
        /// Implement the back-substitution of the transposed problem.
        /// </summary>
        protected override void DoBackSubstitutionT(RealVector source,
                                                    RealVector target)
        {
            DenseMatrix matrix = Matrix;
            ForwardSubstitution(matrix.Entries,matrix.StartIndex,
                matrix.ColumnStep,matrix.RowStep,
                diagonal.Pointer(),
                source.Pointer(),target.Pointer(),Range);
        }

        /// <summary>
        /// Implement the transformation
        /// </summary>
        protected override void DoTransform(RealVector vector)
        {
            DenseMatrix matrix = Matrix;

            int rowCount = matrix.NRows;
            int rowStep = matrix.RowStep;
            int step = matrix.ColumnStep+rowStep;
            
            RealPointer massif = matrix.Entries.Pointer();
            RealPointer target = vector.Pointer();
            
            Reflection reflection = new Reflection();
            // Reflections run in factorization order. Reflection i acts on entries i to the end,
            // and pos follows the diagonal.
            for(int i = 0, pos = matrix.StartIndex; i < Range; i++) {
                reflection.Prepare(massif.Reset(pos,rowStep),rowCount-i);
                reflection.Reflect(target);
                pos += step;
                target.Next();
            }         
        }      

        /// <summary>
        /// Implement the transformation of the transposed problem.
        /// </summary>
        protected override void DoTransformT(RealVector vector)
        {
            DenseMatrix matrix = Matrix;

            int rowCount = matrix.NRows;
            int rowStep = matrix.RowStep;
            int step = matrix.ColumnStep+rowStep;

            RealPointer massif = matrix.Entries.Pointer();
            RealPointer target = vector.Pointer(Range-1,1);

            Reflection reflection = new Reflection();
            // Reverse order, because the transpose of a product of reflections is the same
            // reflections applied backwards.
            for(int i = Range-1, pos = matrix.StartIndex+(Range-1)*step; i >= 0; i--) {
                reflection.Prepare(massif.Reset(pos,rowStep),rowCount-i);
                reflection.Reflect(target);
                pos -= step;
                target.Previous();
            }         
        }
        
        /// <summary>
        /// Implement the transformation of matrix equation
        /// </summary>
        protected override void DoTransform(DenseMatrix matrix)
        {
            int rowStep = Matrix.RowStep;
            int step = Matrix.ColumnStep+rowStep;
            
            RealPointer massif = Matrix.Entries.Pointer();
            RealArray target = matrix.Entries;
            
            int count  = matrix.NRows;
            int length = matrix.NColumns;
            int rowOffset = matrix.RowStep;
            int columnOffset = matrix.ColumnStep;

            Reflection reflection = new Reflection();
            for(int k = 0, startIndex = matrix.StartIndex,
                     pos = Matrix.StartIndex; k < Range; k++) {
                // Reflection k acts on rows k and below of the input matrix, across all of its
                // columns.
                reflection.Prepare(massif.Reset(pos,rowStep),count-k);
                reflection.Reflect(target,
                                   startIndex,rowOffset,columnOffset,
                                   length);
                startIndex += rowOffset;
                pos += step;
            }            
        }
    }
}
