/*
 * Factorizes a symmetric banded matrix in place as a unit lower factor and a diagonal, keeping
 * each row's band in hw consecutive entries with the diagonal first and storing the reciprocal of
 * each pivot there. Solve runs a forward substitution, then a backward pass that multiplies by
 * those reciprocals. XYProduct runs only the forward part and weights the result by the
 * reciprocals. The Matrix setter and Clear discard any earlier factorization, and Reuse keeps the
 * same matrix object across that reset.
 */
using System;
using PelneLio;
using Bravania.Util;

namespace Bravania.Matrices.Solvers
{
  //  Gives a real direct solver based on Cholesky decomposition.
  //  Source matrix is represented by means of SymBandedMatrix class.

  [Serializable]
  public sealed class SymBandSolver : RealDirectSolver
  {
    //  Constructors

    public SymBandSolver ()
    {
    }
    public SymBandSolver (int size, int bandWidth, bool toeplitz)
    {
      Matrix = new SymBandedMatrix (size, bandWidth, toeplitz);
    }
    public SymBandSolver (RealArray entries, int size, int bandWidth, bool toeplitz)
    {
      Matrix = new SymBandedMatrix (entries, size, bandWidth, toeplitz);
    }
    public SymBandSolver (SymBandedMatrix matrix)
    {
      Matrix = matrix;
    }
    public override void Clear()
    {
      base.Clear();
      // Reuse saves the matrix before calling Clear because this line drops it.
      matrix = null;
    }
    /** Reuses this object to solve equations with new source matrix.
     * @param toeplitz indicates if the new matrix is Toeplitz.
     */
    public void Reuse (bool toeplitz)
    {
      SymBandedMatrix m = matrix;
      Clear ();
      matrix = m;
      if (m != null)
        m.Reuse (toeplitz);
    }

    //  Properties

    public SymBandedMatrix Matrix
    {
      get
      {
        return matrix;
      }
      set
      {
	// Clearing first means a factorization of the previous matrix is never applied to the new one.
	Clear ();
	matrix = value;
	if (matrix != null)
	{
	  matrix.EnsureSquareMatrix ();
	  matrix.Reuse ();
	}
      }
    }
    public override int SourceSize
    {
      get
      {
        return matrix.NRows;
      }
    }
    public override int TargetSize
    {
      get
      {
        return matrix.NColumns;
      }
    }

    //  Overloaded methods

    public override RealDirectSolver Factorize ()
    {
      if (Factorized)
        return this;
      matrix.Expand();
      matrix.Lock();

      int n = matrix.NRows; // = NColumns
      if (n == 0)
      {
	SetFactorized (true);
	return this;
      }

      int hw = matrix.BandWidth;
      int m = hw - 1;
      double e = matrix.Epsilon * 8.0;
      int sign = 0;

      int i0 = 0;

      RealArray a = matrix.Entries;
      for (int i = 0; i < n; i ++, i0 += hw)
      {
        //compute this[i][i]
	double t0 = a[i0];
	// The pivot is rejected as ill-posed when elimination leaves it at or below eight machine
	// epsilons times its original magnitude.
	double t = Math.Abs (t0) * e;
	t0 -= a.LDLProduct (i0, - hw, - m, Math.Min (i, m));

        if (Math.Abs (t0) <= t)
	  throw IllPosedException();
	a[i0] = 1.0 / t0;  // store reciprocal

	int sign1 = Math.Sign (t0); // compute its sign
	// sign ends as the common sign of all pivots, or as 0 once two pivots differ; for example,
	// pivots 2 and -1 give 0.
	if (i == 0)  // first iteration
	  sign = sign1;
	else if (sign != sign1) // check its agreement with others
	  sign = 0;  // mixed sign, can not proceed with Cholesky

	//  Compute this[i][j] for j = i - 1, i - 2, ... i - bandwidth + 1
	int lc = Math.Min (hw, n - i);
	// lc clips the band at the bottom of the matrix: with n = 5 and hw = 3, row 4 gets lc = 1 and
	// no off-diagonal updates.
	for (int j = 1; j < lc; j ++)
	{
	  int i1 = i0 + j;
          a.Add (i1, - a.PreProduct (i0, - m, i1, - m, Math.Min (i, m - j)));
	}
      }
      // The matrix is marked factorized before the sign test, so it stays marked even when
      // NonDefiniteException is thrown.
      SetFactorized (true);
      if (sign == 0)
	throw NonDefiniteException ();
      return this;
    }
    public override void Solve (RealVector source, RealVector target)
    {
      this.EnsureFactorized ();
      
      int n = matrix.NRows;
      if (n == 0)
	return;
      source.EnsureLength (n);
      target.EnsureLength (n);
      RealArray a = matrix.Entries;
      int hw = matrix.BandWidth;
      int m = hw - 1;

      //  solve this * y = b (overwrites y)
      RealPointer s = source.Pointer();
      RealPointer t = target.Pointer();
      ForwardSubstitution (a, s, t, n, hw, m);
      t.Shift (n);
      int i0 = n * hw;
      for (int i = n; i > 0; i --)
      {
	t.Previous();
        i0 -= hw;
        // i0 steps back one row of hw entries. The value is scaled by the stored reciprocal pivot
        // before the banded terms of the later results are subtracted.
        t.Value = t.Value * a[i0] - a.PreProduct (i0, 1, t, Math.Min (n - i, m));
      }
    }
    public override double XYProduct (RealVector x, RealVector y)
    {
      this.EnsureFactorized ();

      int n = matrix.NRows;
      if (n == 0)
	return 0.0;
      x.EnsureLength (n);
      if (y == null)
	y = x;
      else
        y.EnsureLength (n);

      RealArray a = matrix.Entries;
      int hw = matrix.BandWidth;

      RealPointer s = x.Pointer();
      RealPointer t = y.Pointer();
      ForwardSubstitution (a, s, t, n, hw, hw - 1);

      return VectorMetrics.InnerProduct (t, t, a.Pointer (0, hw), n);
    }

    //  Internals
    
    static void ForwardSubstitution (RealArray entries, RealPointer s, RealPointer t, int size, int hwidth, int m)
    {
      int i0 = 0;
      t.Invert();
      for (int i = 0; i < size; i ++)
      {
	//compute y[i]
	t.Value = s.Value - entries.PreProduct (i0, - m, t, Math.Min (i, m));
	i0 += hwidth;
	s.Next();
	t.Previous();
      }
    }

    //  Private variables

    SymBandedMatrix matrix;
  }
}
