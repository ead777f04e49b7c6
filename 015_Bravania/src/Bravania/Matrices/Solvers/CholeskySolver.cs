using System;
using PelneLio;

namespace Bravania.Matrices.Solvers
{
  //  Gives a real direct solver based on Cholesky decomposition.
  //  Source matrix is represented by means of DenseMatrix class.

  [Serializable]
  public sealed class CholeskySolver : RealDenseSolver
  {
    //  Constructors

    public CholeskySolver () : base(true)
    {
    }
    public CholeskySolver (int size) : base(true)
    {
      Matrix = new DenseMatrix (size, size);
    }
    public CholeskySolver (RealArray entries, int size) : base(true)
    {
      Matrix = new DenseMatrix (entries, size, size);
    }
    public CholeskySolver (DenseMatrix matrix) : base(true)
    {
      Matrix = matrix;
    }

    //  Overloaded methods

    public override RealDirectSolver Factorize()
    {
      if (Factorized)
	return this;

      DenseMatrix m = Matrix;
      m.Lock();
      int n = m.NRows; // = NColumns
      if (n == 0)
      {
	SetFactorized(true);
	return this;
      }

      int c = m.ColumnStep;

      double d = m.Epsilon * 8.0;
	
      RealArray a = m.Entries;

      int io, jo, ko;

      ko = io = m.StartIndex;
      jo = m.RowStep;

      //  Compute this
      //  this = cholesky(source)
      for (int i = 0; i < n; i ++)
      {
	//compute this[i][i]
	double x = a[io];
	double y;

	// A negative diagonal makes y zero, so the check below reports it as non-positive without
	// subtracting.
	if (x < 0)
	  y = 0.0;
	else
	{
	  y = x * d;
	  x -= a.InnerProduct (ko, c, ko, c, i);
	}

	// The remainder must exceed 8 epsilon times the original diagonal. Below minus that bound the
	// matrix is non-positive, and in between it is ill-posed.
	if (x <= y)
	  throw x < - y ? NonPositiveException() : IllPosedException();

	x = Math.Sqrt (x);

	a[io] = x;

	//compute this[i][j] for j = i + 1...n
	int k1 = io;
	int k2 = ko;

	for (int j = i + 1; j < n; j ++)
	{
	  k1 += jo;
	  k2 += jo;
	  a[k1] = (a[k1] - a.InnerProduct (k2, c, ko, c, i)) / x;
	}
	io += jo + c;
	ko += jo;
      }	

      SetFactorized(true);

      return this;
    }

    //  Solving methods

    public override void Solve (RealVector source, RealVector target)
    {
      this.EnsureFactorized();

      DenseMatrix m = Matrix;
      int n = m.NRows;
      if (n == 0)
	return;
      source.EnsureLength (n);
      target.EnsureLength (n);

      int c = m.ColumnStep;
      int s = m.StartIndex;
      int p = m.RowStep;
      
      RealArray a = m.Entries;

      RealPointer op = a.Pointer (s, p + c);
      RealPointer sp = source.Pointer();
      RealPointer tp = target.Pointer();
      //  Target = Inverse (Transpose (this) * this) * source.
      //  Here result steps back in memory and is stored in "y",
      //  for x = Inverse (Transpose (this)) * y.
      ForwardSubstitution (a, s, p, c, op, sp, tp, n);

      // result (target) = Inverse (this) * y (target)
      s += (n - 1) * (p + c);
      op.Reset (s, - c - p);
      tp.Reset (n - 1, - 1);
      ForwardSubstitution (a, s, - c, - p, op, tp, tp, n);
    }

    /// <summary>
    /// y receives R^-T x, or x itself is overwritten when y is null. Its squared norm equals x^T
    /// A^-1 x.
    /// </summary>
    public override double XYProduct (RealVector x, RealVector y)
    {
      this.EnsureFactorized();

      DenseMatrix m = Matrix;
      int n = m.NRows;
      if (n == 0)
	return 0.0;
      x.EnsureLength (n);
      if (y == null) // special case: quadratic form
	y = x;
      else
	y.EnsureLength (n);

      int c = m.ColumnStep;
      int s = m.StartIndex;
      int p = m.RowStep;
      
      RealArray a = m.Entries;

      ForwardSubstitution
      (
	a, s, p, c,
        a.Pointer (s, p + c),
        x.Pointer(),
	y.Pointer(),
	n
      );

      return y.InnerProduct (y, n);
    }
  }
}
