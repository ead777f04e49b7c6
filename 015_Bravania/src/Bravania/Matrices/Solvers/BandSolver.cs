using System;

using PelneLio;

namespace Bravania.Matrices.Solvers
{
    /// <summary>
    /// Direct solver for band matrices
    /// </summary>
    /// <remarks>
    /// <para>
    /// This is an implementation of the <see cref="RealDirectSolver"/> class
    /// and is based on the direct band algorithms from
    /// </para>
    /// <para>
    /// A.L.Kronrod, "Algorithms: theory and programming", 1."Nauka", 
    /// Moscow, 1974 (in Russian).
    /// </para>
    /// <para>
    /// The band structure is taken in the compact form, as defined by
    /// <see cref="BandedMatrix"/> class.
    /// </para>
    /// </remarks>
    [Serializable]
    public sealed class BandSolver: RealDirectSolver
    {
        private Indexer pivotIndex;
        private double[] normMax;
        /// <summary>
        /// Sub-diagonal multipliers in elimination order; Solve consumes them in that same order.
        /// </summary>
        private RealArray lower;
        private BandedMatrix matrix;
  
        /// <summary>
        /// Default constructor.
        /// </summary>
        public BandSolver() {}

        /// <summary>
        /// Create a solver on entries of a new banded data matrix with given parameters.
        /// </summary>
        public BandSolver(int size, int lowerWidth, int upperWidth, bool toeplitz)
        { Matrix = new BandedMatrix(size,size,lowerWidth,upperWidth,toeplitz); }

        /// <summary>
        /// Create a solver on existing/new banded data matrix with given parameters.
        /// </summary>
        public BandSolver(RealArray entries, int size, int lowerWidth,
                                           int upperWidth, bool toeplitz)
        { Matrix = new BandedMatrix(entries,size,size,lowerWidth,upperWidth,toeplitz); }
        
        /// <summary>
        /// Create a solver on existing banded data matrix.
        /// </summary>
        public BandSolver(BandedMatrix matrix) { Matrix = matrix; }

        /// <summary>
        /// Reset all internal fields.
        /// </summary>
        public override void Clear() {
            base.Clear();
            pivotIndex = null;
            normMax = null;
            lower = null;
            matrix = null;
        }

        /// <summary>
        /// Reuse the solver for a new data-setting.
        /// </summary>
        /// <remarks>
        /// Actually, this does cleaning of all internal fields, keeps the data matrix
        /// and lets it reuse its storage with the <see cref="BandedMatrix.Toeplitz"/>
        /// tag reset to the given value.
        /// </remarks>
        /// <param name="toeplitz">whether the data matrix should be tagged Toeplitz</param>
		public void Reuse(bool toeplitz)
		{
			BandedMatrix matrix = this.matrix;
			// Clear also nulls the matrix, so it is saved and restored around the call.
			Clear();
			this.matrix = matrix;
			if(matrix != null)
				matrix.Reuse(toeplitz);
		}
        
        /// <summary>
        /// Access the data matrix.
        /// </summary>
        public BandedMatrix Matrix {
            get { return matrix; }
            // Clearing first drops factors that belong to the previous matrix.
            set { Clear();
                  matrix = value;
                  if(matrix != null) {
                      matrix.EnsureSquareMatrix();
                      matrix.Reuse();
                  }
            }
        }
        
        /// <summary>
        /// Implement from <see cref="RealDenseSolver.SourceSize"/>
        /// </summary>
        public override int SourceSize { get { return matrix.NRows; } }
        
        /// <summary>
        /// Implement from <see cref="RealDenseSolver.TargetSize"/>
        /// </summary>
        public override int TargetSize { get { return matrix.NColumns; } }

        /// <summary>
        /// LU factorizing of the band data matrix.
        /// </summary>
        /// <remarks>
        /// Implement from <see cref="RealDirectSolver.Factorize"/>.
        /// </remarks>
        public override RealDirectSolver Factorize() {
            if(Factorized)
                return this;

            // Commit possible modifications to matrix
            matrix.Expand();
            matrix.Lock();
            
            // Exact factorization
            int size = matrix.NRows;
            if(size == 0) {
                SetFactorized(true);
                return this;
            }

            int lowerWidth = matrix.LowerWidth;
            int length = matrix.BandWidth;
            double eps = matrix.Epsilon*8;
            RealArray entries = matrix.Entries;
            // One slot per sub-diagonal multiplier: all strictly-lower entries minus those outside
            // the band. Example: size 5, lowerWidth 2 gives 10 − 3 = 7.
            lower = entries.NewArray((size*(size-1))/2 -
                ((lowerWidth < size) ? ((size-lowerWidth)*(size-lowerWidth-1))/2 : 0));
            normMax = new double[length];
            
            // A pivot offset never exceeds lowerWidth, so the index type is sized by it.
            pivotIndex = Indexer.NewIndexer(lowerWidth,size);
            int n, i, pos;
            int shift = Math.Max(0,lowerWidth-size);
            // Left-justifies the first rows. A row with n leading slots is shifted left by n and
            // its last n slots are zeroed, touching at most size rows, while normMax collects
            // per-slot maxima.
            for(n = lowerWidth, pos = 0; n > shift; n--) {
                entries.Assign(pos,1,pos+n,1,length-n);
                entries.Assign(pos+length-n,1,0,n);
                for(i = 0; i < length-n; i++)
                    normMax[i] = Math.Max(normMax[i],Math.Abs(entries[pos+i]));
                pos += length;
            }

            double pivotVal;
            int maxOffset;
            int colLength;
            int rowDown;
            int offset;
            int lowerPos = 0;
            for(i = offset = 0; i < size; i++) {
                
                // Candidate pivot rows are the current row plus up to lowerWidth rows below it,
                // cut at the matrix end.
                colLength = Math.Min(lowerWidth+1,size-i);
                maxOffset = Math.Min(length,size-i)-1;
                // A row entering the window for the first time adds its magnitudes to normMax.
                if(colLength > lowerWidth) {
                    for(n = offset + lowerWidth*length, rowDown = 0; rowDown <= maxOffset; rowDown++)
                        normMax[rowDown] = Math.Max(normMax[rowDown],Math.Abs(entries[n+rowDown]));
                }

                // Partial pivoting by largest magnitude. The offset is stored so Solve can replay
                // the swap.
                pivotIndex[i] = rowDown = entries.IndexOfNormMax(offset,length,colLength);
                if(rowDown != 0)
                    entries.Swap(offset,1,offset+rowDown*length,1,maxOffset+1);
                pivotVal = entries[offset];
                // The pivot is tested relative to the largest magnitude seen in the leading slot.
                if(Math.Abs(pivotVal) <= eps*normMax[0])
                    throw IllPosedException();

                for(n = 1, pos = offset; n < colLength; n++) {
                    pos += length;
                    double mult = entries[pos]/pivotVal;
                    lower[lowerPos++] = mult;
                    // Zeroed first, because the left shift below moves this slot to the end of the
                    // previous row as its zero fill.
                    entries[pos] = 0;
                    entries.Add(pos+1,1,offset+1,1,-mult,maxOffset);
                }

                offset += length;
                                    
                // Rows below the pivot lost their leading entry, so the block shifts left by one
                // to keep rows left-justified. normMax shifts with them.
                colLength = (colLength-1)*length;
                if(colLength > 0) {
                    entries.Assign(offset,1,offset+1,1,colLength-1);
                    entries[offset+colLength-1] = 0;
                    VectorAlgebra.Assign(normMax,0,1,normMax,1,1,length-1);
                    normMax[length-1] = 0;
                }
            }
            SetFactorized(true);
            return this;
        }
 
        /// <summary>
        /// Solve the linear inverse problem by back substitution.
        /// </summary>
        /// <param name="source">input vector of length equals to the <see cref="RealDenseSolver.SourceSize"/></param>
        /// <param name="target">output vector of length equals to the <see cref="RealDenseSolver.SourceSize"/></param>
        /// <remarks>Implement from <see cref="RealDirectSolver.Solve"/></remarks>
        public override void Solve(RealVector source, RealVector target) {
            EnsureFactorized();
            int size = matrix.NRows;
            if(size == 0)
                return;
            source.EnsureLength(size);
            target.EnsureLength(size);
            // source may be the same object as target; the solve then runs in place.
            if(!ReferenceEquals(source,target))
                target.Assign(source,size);
            
            RealArray entries = matrix.Entries;
            int lowerWidth = matrix.LowerWidth;
            int length = matrix.BandWidth;

            RealPointer pos = lower.Pointer();
            RealPointer trg = target.Pointer();

            int i, offset;
            
            if(lowerWidth > 0)
                for(i = 0; i < size-1; i++) {
                    // Swaps and multipliers are replayed in exactly the order Factorize recorded
                    // them.
                    if((offset = pivotIndex[i]) != 0)
                        target.Swap(i,i+offset);
                    int count = Math.Min(lowerWidth,size-i-1);
                    double mult = trg.Value;
                    VectorAlgebra.Add(trg.Next(),pos,-mult,count);
                    pos.Shift(count);
                }

            // The pointer starts one past the end, and Previous moves it before each use.
            trg.Reset(size,1);
            i = size-1;
            offset = size*length;
            while(i >= 0) {
                offset -= length;
                // Counts the entries right of the diagonal inside both band and matrix; each row's
                // diagonal sits at its row start.
                int count = Math.Min(length,size-i)-1;
                trg.Previous();
                trg.Value = (trg.Value - entries.PreProduct(offset,1,trg,count))/entries[offset];
                i--;
            }
        }
    }
}
