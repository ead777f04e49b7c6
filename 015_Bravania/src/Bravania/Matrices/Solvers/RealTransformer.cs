using System;
using PelneLio;
using Bravania.Util;

namespace Bravania.Matrices.Solvers
{
    
    /// <summary>
    /// Extended interface for high-accuracy solvers capable to factorize
    /// a transformation matrix and to solve linear inverse problems coupled
    /// with the factorized transformation matrix.
    /// </summary>
    public partial interface IRealTransformer: IRealSolver
    {
        
        /// <summary>
        /// Transform a vector by the transformation matrix.
        /// </summary>
        /// <param name="vector">input vector of length equals to the <see cref="RealDenseSolver.SourceSize"/> (output-vector)</param>
        void Transform(RealVector vector);
        
        /// <summary>
        /// Transform a vector by the transposed transformation matrix.
        /// </summary>
        /// <param name="vector">input vector of length equals to the <see cref="RealDenseSolver.SourceSize"/>  (output-vector)</param>
        void TransformT(RealVector vector);

        /// <summary>
        /// Solve a linear inverse problem Ax=b by back substitution,
        /// that is, using the direct (applicable for target vectors)
        /// part of the transformation matrix to back substitute a
        /// given vector by the solution.
        /// </summary>
        /// <param name="source">input vector of length <see cref="RealTransformer.Range"/>.</param>
        /// <param name="target">output vector of length
        /// <see cref="RealDenseSolver.TargetSize"/></param>
        void BackSubstitution(RealVector source, RealVector target);

        /// <summary>
        /// Solve a linear inverse problem XA=B by back substitution,
        /// that is, using the direct (applicable for target vectors)
        /// part of the transformation matrix to back substitute a
        /// given vector by the solution.
        /// </summary>
        /// <remarks>The transposed problem is trivially solved by back
        /// substitution of rows following by transposition.
        /// </remarks>
        /// <param name="source">input vector of length equals to the <see
        /// cref="RealDenseSolver.TargetSize"/></param>
        /// <param name="target">output vector of length <see
        /// cref="RealTransformer.Range"/></param>
        void BackSubstitutionT(RealVector source, RealVector target);

        /// <summary>
        /// Transform a column matrix by the transformation matrix.
        /// </summary>
        /// <param name="matrix">input column matrix
        /// (number of rows must be equal to the
        /// <see cref="RealDenseSolver.SourceSize"/>) (input/output-matrix)</param>
        void Transform(DenseMatrix matrix);
        
        /// <summary>
        /// Transform a row matrix by the transposed transformation matrix.
        /// </summary>
        /// <param name="matrix">input row matrix
        /// (number of columns must be equal to the
        /// <see cref="RealDenseSolver.SourceSize"/>) (input/output-matrix)</param>
        void TransformT(DenseMatrix matrix);
    }
    
    /// <summary>
    ///  Transformation solvers based on orthogonal similarity transformations.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The constructed base implementation of transformation algoritms goes from the
    /// Wilkinsons "Handbook"
    /// </para>
    /// <para>
    /// J.H.Wilkinson, C.Reinsch, "Linear algebra". -- Springer-Verlag,
    /// 1971.
    /// </para>
    /// </remarks>
    [Serializable]
    public abstract class RealTransformer: RealDenseSolver, IRealTransformer
    {
        /// <summary>
        /// Number of columns factorized so far. During DoFactorize it is also the row of the next
        /// pivot, so it grows only through ColumnFactorized.
        /// </summary>
        private int range;
        /// <summary>
        /// Transform and TransformT read this on every call, so it may change only before
        /// factorization (see Balanced).
        /// </summary>
        private bool balance;
        /// <summary>
        /// Row factors from BalanceMatrix, one per data row. They are applied to right-hand sides
        /// so these match the scaled rows.
        /// </summary>
        private RealVector balanceVector;
        private OrthonormalBase nullSpace;
        /// <summary>
        /// True for each original column kept as a pivot column. BackSubstitution scatters by these
        /// tags and BackSubstitutionT gathers by them.
        /// </summary>
        private bool[] columnTags;
        /// <summary>
        /// Never negative. Zero means only columns with an exactly zero residual count as
        /// dependent.
        /// </summary>
        private double accuracy;

        /// <summary>
        /// Default constructor
        /// </summary>
        protected RealTransformer(): base(false) {}
        
        /// <summary>
        /// Clear all fields (in fact, undo any preparation)
        /// </summary>
	    public override void Clear()
        {
            // ReductionAccuracy and Balanced survive; only the state built by factorization is
            // dropped.
            base.Clear();
            range = 0;
            balanceVector = null;
            nullSpace = null;
            columnTags = null;
        }
        
        /// <summary>
        /// Sets or get accuracy of reduction of the transformation matrix.
        /// </summary>
        /// <remarks>
        /// It is specially in order to notice that the default setting is
        /// zero accuracy, that means the exact transformation. The higher accuracy
        /// is only necessary when solving ill-posed problems. The higher accuracy
        /// of reduction leads to higher rank of the transformation matrix what decreases
        /// a stability of the further solving.
        /// </remarks>
        /// <value>
        /// Specifies accuracy of reduction of the data matrix
        /// </value>
        public double ReductionAccuracy
        {
            get {
                return accuracy;
            }
            set {
                // Negative values are clamped to zero, so the setter never fails.
                accuracy = Math.Max(value,0);
            }
        }

        /// <summary>
        /// Specifies whether equilibration is required for the data matrix.
        /// </summary>
        /// <remarks>
        /// Equilibration should be called before factorization.
        /// </remarks>
        /// <exception cref="InvalidOperationException">Issued if
        /// <see cref="RealDirectSolver.Factorized"/> is set.</exception>
        public bool Balanced {
            get {
                return balance;
            }
          
            set {
                // balanceVector is built only inside Factorize. Changing the flag afterwards would
                // scale right-hand sides differently from the factors.
                if (Factorized)
                    throw new InvalidOperationException("Try to change Balanced tag after factorization");
                balance = value;
            }
        } 
 

        #region Protected methods
        
        /// <summary>
        /// Find a transformation vector of balancing the data matrix, then
        /// perform the balancing.
        /// </summary>
        /// <returns>the transformation measure vector</returns>
        protected virtual RealVector BalanceMatrix()
        {
            // Rows of the data matrix are scaled in place; the columns themselves are never
            // rescaled.
            DenseMatrix residual = Matrix;
            int nRows = residual.NRows;
            int nColumns = residual.NColumns;
            RealArray entries = residual.Entries;
            int rowStep = residual.RowStep;
            int columnStep = residual.ColumnStep;
            int i, j;
            double norm;
            double[] colBalancing = new double[nColumns];

            // First pass takes the reciprocal norm of each column. A zero column gets weight 1, so
            // no division by zero occurs.
            i = 0; j = residual.StartIndex;
            while(i < nColumns) {
                norm = entries.Norm(j,rowStep,nRows);
                colBalancing[i] = (norm == 0) ? 1 : 1/norm;
                i++; j+= columnStep;
            }
            RealPointer balCoef = new RealPointer(colBalancing);
            // Holds -1/ln 256, so Log(norm)*log256_1 is minus the base-256 logarithm of norm.
            double log256_1 = -1/Math.Log(256);
            double[] rowBalancing = new double[nRows];
            i = 0; j = residual.StartIndex;
            // Second pass computes each row's measure, weighted by the reciprocal column norms,
            // and scales the row by a power of 16.
            while(i < nRows) {
                norm = entries.InnerProduct(j, columnStep, j, columnStep, balCoef, nColumns);
                // A zero measure leaves the row as it is, with factor 1.
                if(norm == 0)
                    norm = 1;
                else {
                    // 16^round(-log256 m) is roughly 1/sqrt(m) rounded to a power of 16, so
                    // scaling changes exponents only and adds no rounding. Example: m = 65536
                    // gives 16^-2 = 1/256.
                    norm = RealMath.Pow(16,(int)Math.Round(Math.Log(norm)*log256_1));
                    if(norm != 1)
                        entries.Mul(j, columnStep, norm, nColumns);
                }
                rowBalancing[i] = norm;                
                i++; j+= rowStep;
            }
            
            // Only the row factors are returned; the column weights only steer the row measure.
            return (RealVector) rowBalancing;
        }

        /// <summary>
        /// Incorporate equilibration into a vector.
        /// </summary>
        /// <param name="vector"> the input/output vector to balance</param>
        /// <remarks>
        /// To incorporate equilibration correctly, use the method only
        /// @li after an adequate transformation of the input vector (e.g
        /// Householder tansform when the data matrix is being transformed
        /// by the Householder method); 
        /// @li before replacing the input vector by the next iteration.
        /// </remarks>
        private void Balance(RealVector vector)
        {
            // Entrywise product with the row factors over SourceSize entries. Public callers
            // ensure that length through EnsureLength first.
            VectorAlgebra.Mul(vector.Body,vector.StartIndex,vector.IncrementStep,
            balanceVector.Body,balanceVector.StartIndex,balanceVector.IncrementStep,
            SourceSize);
        }
        
        /// <summary>
        /// Incorporate equilibration into a matrix.
        /// </summary>
        /// <param name="matrix"> the input/output matrix to balance</param>
        /// <remarks>
        /// To incorporate equilibration correctly
        /// @li before replacing the input vector by the next iteration.
        /// </remarks>
        private void Balance(DenseMatrix matrix)
        {
            // The rows of the given matrix must correspond to the data-matrix rows the factors
            // were computed for.
            matrix.MultiplyD(balanceVector);
        }
        
        /// <summary>
        /// Perform the transformation and store the ortho- or pseudoortho-
        /// normal basis into the same arrayed data.
        /// </summary>
        /// <remarks>
        /// Performed after balancing and rank analysis.
        /// </remarks>
        protected abstract void DoFactorize();

        /// <summary>
        /// Apply the factorized transformation to a vector.
        /// </summary>
        /// <param name="vector">input/output vector</param>
        protected abstract void DoTransform(RealVector vector);

        /// <summary>
        /// Apply the transposed factorized transformation to a vector.
        /// </summary>
        /// <param name="vector">input/output vector</param>
        protected abstract void DoTransformT(RealVector vector);

        /// <summary>
        /// Apply the factorized transformation to a column matrix.
        /// </summary>
        /// <param name="matrix">input/output matrix</param>
        protected abstract void DoTransform(DenseMatrix matrix);

        /// <summary>
        /// Factorize the data matrix: lock it, balance it if requested
        /// and reduce it by the transformation.
        /// </summary>
        /// <returns>this solver</returns>
        public sealed override RealDirectSolver Factorize()
        {
            // A second call returns at once and does not refactorize.
            if(Factorized)
                return this;
            int nColumns = Matrix.NColumns;
            int nRows = Matrix.NRows;
            // From here on the data matrix entries are overwritten by scaling and by the factors.
            Matrix.Lock();
            // Tags and null space are rebuilt for every factorization.
            columnTags = new bool[nColumns];
            nullSpace = new OrthonormalBase(Matrix.Entries.Epsilon,nColumns,nColumns-nRows);
            // Balancing must precede DoFactorize, which reduces the already scaled entries.
            if(balance)
                balanceVector = BalanceMatrix();
            // Set before DoFactorize because PrepareNullVector calls BackSubstitution, which calls
            // EnsureFactorized.
            SetFactorized(true);
            // With no columns the rank stays zero, and Solve then returns a zero target.
            if(nColumns != 0)
                DoFactorize();
            return this;
        }

        /// <summary>
        /// Preserve a zero column of a transformed matrix for further
        /// computation of the null-space if requested.
        /// </summary>
        /// <param name="i">number of a zero column</param>
        /// <remarks>
        /// The method must be called by descendant in order to update
        /// internal matrix state before a normalized null vector is
        /// computed or requested.
        /// </remarks>
        protected void ColumnFactorized(int i)
        {
            // Call once per pivot column, in column order: range is both the rank so far and the
            // pivot row for the next column.
            columnTags[i] = true;
            range ++;
        }

        /// <summary>
        /// Compute but not store a normalized vector orthogonal to
        /// all columns so far factorized.
        /// </summary>
        /// <param name="i">number of a zero column in the current stage of factorization</param>
	    protected void PrepareNullVector(int i)
        {
            // Column i is back-substituted against the pivot columns found so far, then component
            // i is set to -1. The resulting coefficients combine with column i to cancel it.
            RealVector nullVector = nullSpace.NewVector();
            
            // Runs while factorization is in progress; range and columnTags describe only the
            // columns before i.
            BackSubstitution(Matrix.Column(i),nullVector);
            nullVector[i] = -1;
            nullSpace.Add(nullVector,i+1);
        }
                
        #endregion
        
        #region IRealTransformer Members
        
        /// <summary>
        /// Solve a linear inverse problem Ax=b by back substitution.
        /// </summary>
        /// <remarks>
        /// Main difference from the super method is that the transformation
        /// matrix is reduced to the target form applicable for back substitution.
        /// Back substitution is performed in <see cref="BackSubstitution"/>.
        /// </remarks>
        /// <param name="source">input vector of length nRows (source-vector)</param>
        /// <param name="target">output vector of length nColumns (target-vector)</param>
        public sealed override void Solve(RealVector source, RealVector target)
        {
            EnsureFactorized();
            // Rank zero leaves nothing to back-substitute, so the target becomes TargetSize zeros.
            if(range == 0) {
                target.Assign(0,TargetSize);
                return;
            }
            // Transform works in place, so the caller's source is copied and stays unchanged.
            RealVector rhs = new RealVector(SourceSize);
            rhs.Assign(source,SourceSize);
            Transform(rhs);
            BackSubstitution(rhs,target);
        }

        /// <summary>
        /// Get the actual rank of the transformation matrix
        /// </summary>
        /// <value>
        /// The rank is a number of linear independent columns of the transformation matrix.
        /// To access the complementing null-space after factorization, use <see cref="NullSpace"/>.
        /// </value>
        /// <remarks>
        /// Since transformations are 'hyperexact', in addition to the targetter rank deficiency
        /// caused by "true" rank deficiency, a rank reduction can be caused by zero rows at a
        /// matrix bottom. This is not an evidence of a rank deficiency of the data matrix, rather
        /// it indicates that too many precaution measurements had been prescribed before an
        /// experiment.
        /// </remarks>
        public int Range {
            get {
                return range;
            }
        }

        /// <summary>
        /// An orthonormal base of internal transformation matrix (after factorization).
        /// </summary>
        public OrthonormalBase NullSpace {
            get {
                EnsureFactorized();
                return nullSpace;
            }
        }

        /// <summary>
        /// Solve a linear inverse problem Ax=b involving transposed matrix.
        /// </summary>
        /// <remarks>
        /// Main difference from the super method is that the transformation
        /// matrix is reduced to the target form applicable for back substitution.
        /// Back substitution is performed in <see cref="BackSubstitutionT"/>.
        /// </remarks>
        /// <param name="source">input vector of length nRows (source-vector)</param>
        /// <param name="target">output vector of length nColumns (target-vector)</param>
        public void SolveT(RealVector source, RealVector target)
        {
            EnsureFactorized();
            // Rank zero zero-fills the target over SourceSize entries.
            if(range == 0) {
                target.Assign(0,SourceSize);
                return;
            }
            RealVector rhs = new RealVector(SourceSize);
            // This is the reverse of Solve: the transposed triangle is solved first, then the
            // transposed reflections run, and they reapply the row factors.
            BackSubstitutionT(source,rhs);
            TransformT(rhs);
            target.Assign(rhs,SourceSize);
        }
        
        /// <summary>
        /// Transform a vector by the transformation matrix. 
        /// </summary>
        /// <param name="vector">The input vector</param>
        /// <remarks>
        /// <para>  On input, the vector must be of length equal to the
        /// number of rows (<see cref="RealDenseSolver.SourceSize"/>) and on
        /// output that to the number of columns
        /// (<see cref="RealTransformer.Range"/>). If either one does not match,
        /// the vector will be resized.</para>
        /// </remarks>
        /// <value>
        /// Input vector
        /// </value>
        public void Transform(RealVector vector)
        {
            EnsureFactorized();
            // The vector is resized to SourceSize if needed.
            vector.EnsureLength(SourceSize);
            // Row factors are applied before the reflections here and after them in TransformT.
            // Swapping either order breaks agreement with the balanced factors.
            if(balance)
                Balance(vector);
            DoTransform(vector);
        }
        
        /// <summary>
        /// Transform a vector by the transposed transformation matrix. 
        /// </summary>
        /// <param name="vector">The input vector</param>
        /// <remarks>
        /// <para>  On input, the vector must be of length equal to the
        /// number of columns (<see cref="RealTransformer.Range"/>) and on
        /// output that to the number of rows
        /// (<see cref="RealDenseSolver.SourceSize"/>). If either one does not match,
        /// the vector will be resized.</para>
        /// </remarks>
        /// <value>
        /// Input vector
        /// </value>
        public void TransformT(RealVector vector)
        {
            EnsureFactorized();
            vector.EnsureLength(SourceSize);
            DoTransformT(vector);
            // Row factors come last, mirroring Transform.
            if(balance)
                Balance(vector);
        }
        
        /// <summary>
        /// Perform back substitution of a vector according to
        /// an internal factorization of the transformation matrix.
        /// </summary>
        /// <param name="source">a source vector that must have a length
        /// equals to the <see cref="RealDenseSolver.SourceSize"/> value.</param>
        /// <param name="target">a target vector that must have a length
        /// equals to the <see cref="RealDenseSolver.TargetSize"/> value.</param>
        /// <remarks>
        /// If lengths of the vectors do not correspond then
        /// they will be resized silently.
        /// </remarks>
        /// <exception cref="InvalidOperationException">When
        /// <see cref="RealDirectSolver.Factorized"/> is not set.</exception>
        public void BackSubstitution(RealVector source, RealVector target)
        {
            EnsureFactorized();
            int n = Matrix.NColumns;
            // source holds only range entries. The compact solution lands in the first range
            // entries of target and is then spread over all n columns.
            source.EnsureLength(range);
            target.EnsureLength(n);
            if (range > 0)
                DoBackSubstitution(source,target);
            if(nullSpace.Count == 0)
                return;
            // The scatter runs backwards, and the write position never drops below the read
            // position, so each value is read before it is overwritten. Example: n = 4, range = 2,
            // tags {T,F,T,F} turn [a,b,·,·] into [a,0,b,0].
            RealPointer bodyPos = target.Pointer(range,-1);
            RealPointer matrixPos = target.Pointer(n-1,-1);
            while(n-- > 0) {
                matrixPos.Value = (columnTags[n]) ? bodyPos.Next().Value : 0;
                matrixPos.Next();
            }
            // Components along the stored null vectors are removed, so the returned solution is
            // orthogonal to them.
            nullSpace.Orthogonalize(target);
        }

        /// <summary>
        /// Back-substitute a reduced transformation matrix.
        /// </summary>
        /// <param name="source">Input vector</param>
        /// <param name="target">Output vector</param>
        /// <remarks> Sizes and exceptions are not controlled in the
        /// protected methods because of the high frequency of byway
        /// calls (specially in the transformation methods such as one
        /// from <see cref="RealDenseSolver"/>).
        /// </remarks>
        protected virtual void DoBackSubstitution(RealVector source, RealVector target)
        {
            DenseMatrix matrix = Matrix;
            RealArray entries = matrix.Entries;
            int rowStep = matrix.RowStep;
            int columnStep = matrix.ColumnStep;
            // Starts at pivot (last,last) and walks up and left with negated steps, so the upper
            // triangle is solved from the bottom. The diagonal pointer walks the matrix diagonal
            // itself.
            int last = range-1;
            int startIndex = matrix.Pos(last,last);
            ForwardSubstitution(entries,startIndex,
                                -rowStep,-columnStep,
                                entries.Pointer(startIndex,
                                -rowStep - columnStep),
                                source.Pointer(last,-1),
                                target.Pointer(last,-1),range);
        }

        /// <summary>
        /// Perform back substitution of a vector according to
        /// an internal factorization of the transposed transformation matrix.
        /// </summary>
        /// <param name="source">a source vector that must have a length
        /// equals to the <see cref="RealDenseSolver.TargetSize"/> value.</param>
        /// <param name="target">a target vector that must have a length
        /// equals to the <see cref="RealDenseSolver.SourceSize"/> value.</param>
        /// <remarks>
        /// If lengths of the vectors do not correspond then
        /// they will be resized silently.
        /// </remarks>
        /// <exception cref="InvalidOperationException">When
        /// <see cref="RealDirectSolver.Factorized"/> is not set.</exception>
        public void BackSubstitutionT(RealVector source, RealVector target)
        {
            EnsureFactorized();
            int n = Matrix.NColumns;
            source.EnsureLength(n);
            target.EnsureLength(range);
            // With rank zero there is nothing to write into target.
            if(range == 0)
                return;
            if(nullSpace.Count > 0) {
                // A copy is used so the caller's source is not altered by orthogonalization.
                RealVector rhs = new RealVector(n);
                rhs.Assign(source);
                nullSpace.Orthogonalize(rhs);
                // The gather runs forward within one array; the write position never passes the
                // read position. Example: tags {T,F,T,F} turn [a,b,c,d] into [a,c,…].
                RealPointer tgtPos = rhs.Pointer();
                RealPointer srcPos = rhs.Pointer();
                for(int i = 0; i < n; i++) {
                    if(columnTags[i]) {
                        tgtPos.Value = srcPos.Value;
                        tgtPos.Next();
                    }
                    srcPos.Next();
                }
                source = rhs;
            }
            DoBackSubstitutionT(source,target);
        }

        /// <summary>
        /// Perform back substitution of a vector according to
        /// an internal factorization of the transposed transformation matrix.
        /// </summary>
        /// <param name="source">a source vector that must have a length
        /// equals to the <see cref="RealDenseSolver.TargetSize"/> value.</param>
        /// <param name="target">a target vector that must have a length
        /// equals to the <see cref="RealDenseSolver.SourceSize"/> value.</param>
        /// <remarks>Sizes and exceptions are not controlled in the
        /// protected methods because of the high frequency of byway
        /// calls (specially in the transformation methods such as one
        /// from <see cref="RealDenseSolver"/>).
        /// </remarks>
        protected virtual void DoBackSubstitutionT(RealVector source, RealVector target)
        {
            DenseMatrix matrix = Matrix;
            RealArray entries = matrix.Entries;
            int rowStep = matrix.RowStep;
            int columnStep = matrix.ColumnStep;
            int startIndex = matrix.StartIndex;
            // rowStep and columnStep are swapped, so the stored upper triangle is read as a lower
            // one and solved from the top.
            ForwardSubstitution(entries,startIndex,
                columnStep,rowStep,
                entries.Pointer(startIndex,
                rowStep+columnStep),
                source.Pointer(),
                target.Pointer(),range);
        }

        /// <summary>
        /// Transform a matrix by the transformation matrix. 
        /// </summary>
        /// <param name="matrix">The input matrix</param>
        /// <remarks>
        /// <para>  On input, the matrix must have a number of rows
        /// equal to <see cref="RealDenseSolver.SourceSize"/> and on
        /// output that to the number of columns
        /// (<see cref="RealTransformer.Range"/>). </para>
        /// <para>  Any internal transposition takes place, always the left
        /// multiplication of this matrix only is involved.</para>
        /// </remarks>
        /// <exception cref="InvalidOperationException">When
        /// <see cref="RealDirectSolver.Factorized"/> is not set.</exception>
        /// <exception cref="ArgumentException">Issued when a number of 
        /// rows of the input matrix is incompatible with <see cref="RealDenseSolver.SourceSize"/>.</exception>
        public void Transform(DenseMatrix matrix)
        {
            EnsureFactorized();
            // Only the row count is checked; the input may have any number of columns.
            if(matrix.NRows != Matrix.NRows)
                throw new ArgumentException("Incorrect number of rows");
            if(balance)
                Balance(matrix);
            DoTransform(matrix);
        }       
                
        /// <summary>
        /// Transform a matrix by the transposed transformation matrix. 
        /// </summary>
        /// <param name="matrix">The input matrix</param>
        /// <remarks>
        /// <para>  On input, the matrix must be of an adequate length
        /// (equal to a number of rows in the transformation matrix) and on
        /// output that to the number of columns
        /// (<see cref="RealTransformer.Range"/>).</para>
        /// <para>  Any internal transposition takes place, always the left
        /// multiplication of this matrix only is involved.</para>
        /// </remarks>
        /// <exception cref="InvalidOperationException">When
        /// <see cref="RealDirectSolver.Factorized"/> is not set.</exception>
        /// <exception cref="ArgumentException">Issued when a number of 
        /// <i>columns</i> of the input matrix is incompatible with <see cref="RealDenseSolver.SourceSize"/>.</exception>
        public void TransformT(DenseMatrix matrix)
        {
            EnsureFactorized();
            // After transposition the caller's columns are rows, so the check below compares the
            // caller's column count.
            matrix = matrix.Transpose();
            if(matrix.NRows != Matrix.NRows)
                throw new ArgumentException("Incorrect number of columns");
            if(balance)
                Balance(matrix);
            DoTransform(matrix);
        }       
        #endregion        
    }
    
}
