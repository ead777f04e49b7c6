/*
 * Factorizes a dense square matrix in place with row pivoting, leaving a lower factor that holds
 * the pivots and an upper factor with a unit diagonal. Factorize must run before Solve. Solve
 * copies the source, replays the recorded row swaps in the same order, then runs a forward and a
 * backward substitution.
 */
using System;
using PelneLio;

namespace Bravania.Matrices.Solvers
{
  //  Gives a real direct solver that implements Craut's algorithm.
  //  It uses partial (row) pivotization.
  //  Source matrix is represented by means of DenseMatrix class.

  [Serializable]
  public sealed class CrautSolver : RealDenseSolver
  {
    Indexer pivotIndex;

    //  Constructors

    /** Constructs a Craut solver.
     * 
     */
    public CrautSolver () : base(true)
    {
    }
    public CrautSolver (int size): base(true)
    {
      Matrix = new DenseMatrix (size, size);
    }
    public CrautSolver (RealArray entries, int size): base(true)
    {
      Matrix = new DenseMatrix (entries, size, size);
    }
    public CrautSolver (DenseMatrix matrix): base(true)
    {
      Matrix = matrix;
    }

    //  Overloaded methods

    public override void Clear()
    {
      // Dropping pivotIndex keeps swaps recorded for an earlier matrix from being replayed against
      // a new one.
      base.Clear();
      pivotIndex = null;
    }
    public override RealDirectSolver Factorize()
    {
      if (Factorized)
        return this;

      DenseMatrix m = Matrix;
      m.Lock();
      int n = m.NRows;

      if (n == 0)
      {
	SetFactorized (true);
	return this;
      }

      int c = m.ColumnStep;
      int p = m.RowStep;
      double d = m.Epsilon * 8.0;
      RealArray a = m.Entries;

      pivotIndex = Indexer.NewIndexer (n - 1, n);

      int col, row, o;

      col = row = o = m.StartIndex;
      
      for (int i = 0; i < n; i ++)
      {
	int j = o;
	int q = row;
	// k starts below i so that, if no candidate passes the test, k - i is negative and the matrix
	// is rejected as ill-posed.
	int k = i - 1;
	
	double e = 0.0;

	for (int i1 = i; i1 < n; i1 ++)
	{
	  double a1 = a[j];
	  double b1 = Math.Abs (a.Add (j, -a.InnerProduct (col, p, q, c, i)));
	  
	  // A candidate must beat the earlier ones and exceed eight machine epsilons times its value
	  // before the update, so an entry that cancelled to rounding noise is never chosen.
	  if (b1 > e && b1 > Math.Abs (a1) * d)
	  {
	    k = i1;
	    e = b1;
	  }

	  q += p;
	  j += p;
	}
	
	k -= i;
	if (k < 0)
	  throw IllPosedException ();

	if (k != 0)
	  a.Swap (row, c, row + k * p, c, n);

	// Stored as an offset from i, so 0 means no swap.
	pivotIndex[i] = k;

	double temp = a[o];
	
	j = o;
	q = col;

	for (int i1 = i + 1; i1 < n; i1 ++)
	{
	  q += c;
	  j += c;
	  // Entries right of the pivot are divided by it, which gives the upper factor its implicit
	  // unit diagonal.
	  a[j] = (a[j] - a.InnerProduct (q, p, row, c, i)) / temp;
	}
	
	o += p + c;
	col += c;
	row += p;
      }
      
      SetFactorized (true);
      return this;
    }
    public override void Solve (RealVector source, RealVector target)
    {
      this.EnsureFactorized();

      DenseMatrix m = Matrix;
      int n = m.NRows;
      if (n == 0)
	return;
      source.EnsureLength (n);
      target.EnsureLength (n);

      if ((object)source != (object)target) // copy if differ
	target.Assign (source, n);

      int c = m.ColumnStep;
      int p = m.RowStep;
      int s = m.StartIndex;
      
      RealArray a = m.Entries;

      for (int i = 0, k; i < n; i ++)
	if ((k = pivotIndex[i]) != 0)
	  target.Swap (i, i + k);

      RealPointer t = target.Pointer();
      ForwardSubstitution (a, s, p, c, a.Pointer (s, p + c), t, t, n);

      s += (n - 1) * (p + c);
      t.Reset (n - 1, -1);
      // The backward pass walks from the last element with a constant 1.0 diagonal, matching the
      // unit diagonal of the upper factor.
      ForwardSubstitution (a, s, -p, -c, new RealPointer (1.0), t, t, n);
    }
  }
}
