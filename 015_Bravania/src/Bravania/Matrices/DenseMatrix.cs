/*
 * Stores a real matrix as a strided view over a RealArray, with entry (i, j) at startIndex +
 * rowStep*i + columnStep*j. Row-major, column-major, submatrix and transposed layouts differ only
 * in those three numbers. Submatrix, Transpose, Row, Column, Rows and Columns build views over the
 * same Entries rather than copies, so a write through one view is seen by the others. The
 * arithmetic methods move a running start index by rowStep or columnStep and pass each strided run
 * to RealArray's InnerProduct, Assign or NormSum.
 */
using System;
using PelneLio;

namespace Bravania.Matrices
{
    [Serializable]
    public sealed class DenseMatrix : RealMatrix
    {
        /// <summary>
        /// Offset of entry (0, 0) in Entries, and the distances between consecutive rows and
        /// between consecutive columns; only the constructor sets them.
        /// </summary>
        private int startIndex;
        private int rowStep;
        private int columnStep;

        public DenseMatrix(int nRows, int nColumns) : 
            this(nRows, nColumns, true)
        {
        }

        /// <summary>
        /// Math.Max keeps a negative product from becoming a negative array length; for example
        /// nRows = -1 with nColumns = 3 allocates 0 entries.
        /// </summary>
        public DenseMatrix(int nRows, int nColumns, bool byRows) : 
            this(new DoubleArray(Math.Max(nRows * nColumns, 0)),
            nRows, nColumns, byRows)
        {
        }

        public DenseMatrix(RealMatrix matrix) : this(matrix, true)
        {
        }

        /// <summary>
        /// NewArray gives the copy the same element type as the source, and Assign fills it in the
        /// byRows layout. Because the argument is typed RealMatrix, Assign(RealMatrix) is bound
        /// here, and it forwards dense sources itself.
        /// </summary>
        public DenseMatrix(RealMatrix matrix, bool byRows) : 
            this(matrix.Entries.NewArray(matrix.NRows * matrix.NColumns), 
            matrix.NRows, matrix.NColumns, byRows)
        {
            Assign(matrix);
        }

        public DenseMatrix(RealArray entries, int nRows, int nColumns) : 
            this(entries, nRows, nColumns, true)
        {
        }

        /// <summary>
        /// Row-major uses rowStep = nColumns and columnStep = 1, and column-major uses rowStep = 1
        /// and columnStep = nRows. For a 2 x 3 matrix, entry (0, 1) is at 1 row-major and at 2
        /// column-major.
        /// </summary>
        public DenseMatrix(RealArray entries, int nRows, int nColumns,
            bool byRows) : 
            this(entries, nRows, nColumns, 0,
            byRows ? nColumns : 1, byRows ? 1 : nRows)
        {
        }

        public DenseMatrix(RealArray entries, int nRows, int nColumns, 
            int startIndex, int rowStep, int columnStep) : 
            base(entries, nRows, nColumns)
        {
            this.startIndex = startIndex;
            this.rowStep = rowStep;
            this.columnStep = columnStep;
            // An empty matrix skips the check. Otherwise, because Pos is linear in i and j, its
            // extremes over the matrix lie at the four corners; if all four fall inside Entries,
            // every entry does, whatever the signs of the steps.
            if (nRows == 0 || nColumns == 0)
            {
                return;
            }
            EnsurePos(0, 0);
            EnsurePos(0, nColumns - 1);
            EnsurePos(nRows - 1, 0);
            EnsurePos(nRows - 1, nColumns - 1);
        }

        /// <summary>
        /// A view that covers fewer entries than its array holds is copied compactly through the
        /// copy constructor. A matrix whose size equals Entries.Length goes to base.Clone.
        /// </summary>
        public override object Clone()
        {
            return NRows * NColumns != Entries.Length ? 
                new DenseMatrix(this) : base.Clone();
        }

        public int StartIndex 
        {
            get
            {
                return startIndex;
            }
        }

        public int RowStep
        {
            get
            {
                return rowStep;
            }
        }

        public int ColumnStep
        {
            get
            {
                return columnStep;
            }
        }

        public RealDataVectors Rows
        {
            get
            {
                return new RealDataVectors(Entries, startIndex, columnStep, 
                    rowStep, NColumns, NRows);
            }
        }

        public RealDataVectors Columns
        {
            get
            {
                return new RealDataVectors(Entries, startIndex, rowStep, 
                    columnStep, NRows, NColumns);
            }
        }

        public void Reuse()
        {
            Unlock();
        }

        /// <summary>
        /// Example: Submatrix(1, 1, 2, 2) of a 4 x 4 row-major matrix has startIndex 5, rowStep 4
        /// and columnStep 1, so its (1, 0) maps to 9, which is the parent's (2, 1).
        /// </summary>
        public override int Pos(int i, int j)
        {
            return startIndex + rowStep * i + columnStep * j;
        }

        private void EnsurePos(int i, int j)
        {
            int ps = Pos(i, j);
            if (ps < 0 || ps >= Entries.Length)
            {
                throw new ArgumentException("Entry [" + i + "," + j + 
                    "] is out of matrix array");
            }
        }

        public RealVector Row(int i)
        {
            return Entries.Vector(Pos(i, 0), columnStep, NColumns);
        }

        public RealVector Column(int j)
        {
            return Entries.Vector(Pos(0, j), rowStep, NRows);
        }

        public DenseMatrix Submatrix(int i, int j, int nRows, int nColumns)
        {
            return Submatrix(i, j, nRows, nColumns, 1, 1);
        }

        /// <summary>
        /// A nonzero TestVectorIndices result for either the row range or the column range is
        /// rejected. The view starts at Pos(i, j) and multiplies the steps by the increments, so
        /// rowInc = 2 on a row-major 4 x 4 parent gives rowStep 8, which selects every other row.
        /// </summary>
        public DenseMatrix Submatrix(int i, int j, int nRows, int nColumns,
            int rowInc, int columnInc)
        {
            if (RealVector.TestVectorIndices(NRows, i, rowInc, nRows) != 0 ||
                RealVector.TestVectorIndices(NColumns, j, columnInc, 
                    nColumns) != 0 )
            {
                throw new ArgumentException(
                    "Incorrect submatrix specification");
            }
            return new DenseMatrix(Entries, nRows, nColumns, Pos(i, j),
                rowStep * rowInc, columnStep * columnInc);
        }

        /// <summary>
        /// Swaps the dimensions and the two steps without copying, so entry (i, j) of the result is
        /// the parent's (j, i).
        /// </summary>
        public DenseMatrix Transpose()
        {
            return new DenseMatrix(Entries, NColumns, NRows, startIndex, 
                columnStep, rowStep);
        }

        /// <summary>
        /// Overwrites target with A * source. Each element is one row's inner product with source
        /// (stride columnStep), and sourceIndex0 moves to the next row's start by rowStep.
        /// </summary>
        public override void Multiply(RealVector source, RealVector target)
        {
            EnsureAlgebraic();
            int nColumns = NColumns;
            int nRows = NRows;
            source.EnsureLength(nColumns);
            target.EnsureLength(nRows);
            
            RealArray a = Entries;
            IRealData sourceData = source.Body;
            int sourceIndex = source.StartIndex;
            int sourceStep = source.IncrementStep;
            int sourceIndex0 = startIndex;
            RealPointer targ = target.Pointer();
            while (nRows-- > 0)
            {
                targ.Value = a.InnerProduct(sourceIndex0, columnStep,
                    sourceData, sourceIndex, sourceStep, nColumns);
                sourceIndex0 += rowStep;
                targ.Next();
            }
        }

        /// <summary>
        /// Overwrites target with transpose(A) * source, taking inner products down each column
        /// (stride rowStep) and moving between columns by columnStep.
        /// </summary>
        public override void MultiplyT(RealVector source, RealVector target)
        {
            EnsureAlgebraic();
            int nColumns = NColumns;
            int nRows = NRows;
            source.EnsureLength(nRows);
            target.EnsureLength(nColumns);
            
            RealArray a = Entries;
            IRealData sourceData = source.Body;
            int sourceIndex = source.StartIndex;
            int sourceStep = source.IncrementStep;
            int sourceIndex0 = startIndex;
            RealPointer targ = target.Pointer();
            while (nColumns-- > 0)
            {
                targ.Value = a.InnerProduct(sourceIndex0, rowStep,
                    sourceData, sourceIndex, sourceStep, nRows);
                sourceIndex0 += columnStep;
                targ.Next();
            }
        }

        /// <summary>
        /// Scales row i by diag[i], the same as multiplying on the left by the diagonal matrix; d
        /// advances once for each enumerated row.
        /// </summary>
        public void MultiplyD(RealVector diag)
        {
            diag.EnsureLength(NRows);
            System.Collections.IEnumerator rowEnum = Rows.GetEnumerator();
            RealPointer d = diag.Pointer();
            int i = 0;
            while(rowEnum.MoveNext())
            {
                ((RealVector)rowEnum.Current).Mul(d.Value);
                ++i;
                d.Next();
            }
        }

        /// <summary>
        /// Scales column j by diag[j], the same as multiplying on the right by the diagonal matrix.
        /// </summary>
        public void MultiplyDT(RealVector diag)
        {
            diag.EnsureLength(NColumns);
            System.Collections.IEnumerator colEnum = Columns.GetEnumerator();
            RealPointer d = diag.Pointer();
            int i = 0;
            while (colEnum.MoveNext())
            {
                ((RealVector)colEnum.Current).Mul(d.Value);
                ++i;
                d.Next();
            }
        }

        /// <summary>
        /// A dense source takes the stride-based copy; any other source is read entry by entry
        /// through its indexer.
        /// </summary>
        public void Assign(RealMatrix matrix)
        {
            if (matrix is DenseMatrix)
            {
                Assign((DenseMatrix)matrix);
                return;
            }
            EnsureAlgebraic();
            EnsureDimensions(matrix);
            RealPointer p = Entries.Pointer();
            int nr = NRows;
            int nc = NColumns;
            int i = 0;
            int j, ix0 = startIndex;
            while (i < nr)
            {
                j = 0;
                // The pointer is re-seated at each row's start and walks that row by columnStep,
                // while ix0 advances by rowStep.
                p.Reset(ix0, columnStep);
                while (j < nc)
                {
                    p.Value = matrix[i, j];
                    ++j;
                    p.Next();
                }
                ++i;
                ix0 += rowStep;
            }
        }

        /// <summary>
        /// Copies row by row with strided block assigns, and each side advances by its own rowStep,
        /// so a row-major source can fill a column-major target.
        /// </summary>
        public void Assign(DenseMatrix matrix)
        {
            EnsureAlgebraic();
            EnsureDimensions(matrix);
            int srcRowStep = matrix.rowStep;
            int srcColStep = matrix.columnStep;
            RealArray srcData = matrix.Entries;
            int srcIndex = matrix.startIndex;
            
            RealArray a = Entries;
            int index = startIndex;
            int nc = NColumns;
            int nr = NRows;
            while (nr-- > 0)
            {
                a.Assign(index, columnStep, srcData, srcIndex, srcColStep, nc);
                index += rowStep;
                srcIndex += srcRowStep;
            }
        }

        public void Assign(double val)
        {
            EnsureAlgebraic();
            RealArray data = Entries;
            int index = startIndex;
            int nc = NColumns;
            int nr = NRows;
            while (nr-- > 0)
            {
                data.Assign(index, columnStep, val, nc);
                index += rowStep;
            }
        }

        /// <summary>
        /// Accumulates target += val * A * source instead of overwriting target; AddMulT does the
        /// same for the transpose.
        /// </summary>
        public void AddMul(double val, RealVector source, RealVector target)
        {
            EnsureAlgebraic();
            int nColumns = NColumns;
            int nRows = NRows;
            source.EnsureLength(nColumns);
            target.EnsureLength(nRows);
            
            RealArray a = Entries;
            IRealData sourceData = source.Body;
            int sourceIndex = source.StartIndex;
            int sourceStep = source.IncrementStep;
            int sourceIndex0 = startIndex;
            RealPointer targ = target.Pointer();
            while (nRows-- > 0)
            {
                targ.Add(val * a.InnerProduct(sourceIndex0, columnStep,
                    sourceData, sourceIndex, sourceStep, nColumns));
                sourceIndex0 += rowStep;
                targ.Next();
            }
        }

        public void AddMulT(double val, RealVector source, RealVector target)
        {
            EnsureAlgebraic();
            int nColumns = NColumns;
            int nRows = NRows;
            source.EnsureLength(nRows);
            target.EnsureLength(nColumns);
            
            RealArray a = Entries;
            IRealData sourceData = source.Body;
            int sourceIndex = source.StartIndex;
            int sourceStep = source.IncrementStep;
            int sourceIndex0 = startIndex;
            RealPointer targ = target.Pointer();
            while (nColumns-- > 0)
            {
                targ.Add(val * a.InnerProduct(sourceIndex0, rowStep,
                    sourceData, sourceIndex, sourceStep, nRows));
                sourceIndex0 += columnStep;
                targ.Next();
            }
        }

        /// <summary>
        /// Frobenius norm: each row's inner product with itself adds that row's sum of squares, and
        /// one square root is taken at the end. A matrix with no entries gives 0.
        /// </summary>
        public double Norm()
        {
            int nc = NColumns;
            int nr = NRows;
            RealArray data = Entries;
            int i = startIndex;
            double norm = 0;
            while (nr-- > 0)
            {
                norm += data.InnerProduct(i, columnStep, i, columnStep, nc);
                i += rowStep;
            }
            return Math.Sqrt(norm);
        }

        /// <summary>
        /// Largest NormSum over the rows; with no rows the result is 0.
        /// </summary>
        public double NormMax()
        {
            int nc = NColumns;
            int nr = NRows;
            RealArray data = Entries;
            int i = startIndex;
            double norm = 0;
            while (nr-- > 0)
            {
                norm = Math.Max(norm, data.NormSum(i, columnStep, nc));
                i += rowStep;
            }
            return norm;
        }

        /// <summary>
        /// Largest NormSum over the columns, each column read with stride rowStep.
        /// </summary>
        public double NormSum()
        {
            int nc = NColumns;
            int nr = NRows;
            RealArray data = Entries;
            int i = startIndex;
            double norm = 0;
            while (nc-- > 0)
            {
                norm = Math.Max(norm, data.NormSum(i, rowStep, nr));
                i += columnStep;
            }
            return norm;
        }

    }
}
