using System;
using PelneLio;
using Bravania.Util;

namespace Bravania.Matrices.Solvers
{
  //  Gives an implementation of real iterative solver.
  //  Used to minimize the residual in l2 metric (|A^t * (Ax - b)|).
  //  Thus, this solver is suitable for large sparse systems
  //  of linear equations that can not be solved directly
  //  because of memory limitations.

  [Serializable]
  public sealed class MISolver : RealIterativeSolver
  {
    //  Constructors

    public MISolver () : base (false)
    {
    }
    public MISolver (IRealMatrix matrix) : base (false)
    {
      Matrix = matrix;
    }

    //  Overloaded methods

    public override void Solve (RealVector          source,
		                RealVector          target,
			        IIterationController controller)
    {
      IRealMatrix a = Matrix;

      int m = a.NRows;
      int n = a.NColumns;
      if (n == 0)
	return;
      
      double[] rs = new double [n];		// transposed source
      RealVector ts = new RealVector (rs);

      a.MultiplyT (source, ts);
      double norm = ts.Norm (n);
      // When A^T b is zero the least-squares solution is zero.
      if (norm == 0)
      {
	target.Assign (0, n);
	return;
      }
      
      double[] debug = new double [m]; // actual residual
      RealVector rd = new RealVector (debug);

      // Holds A*d (length m) and A^T r (length n) in turn, so it needs the larger size.
      double[] dt = new double [Math.Max (m, n)];
      RealVector td = new RealVector (dt);

      // The residual is normally updated by recurrence. After sqrt(n) more steps it is recomputed
      // from A x - b to limit drift. toll grows by reduct, then reduct^3, reduct^5, and so on; for
      // n = 100, reduct = e^0.01.
      int check = 0;		 // stabilization check
      double step = Math.Sqrt (n);
      double test = step;	 // test stabilization after each so much steps
      double toll = 1.0;    // required checking tollerance
      double reduct = Math.Exp (1.0 / n);
      double reduct2 = reduct * reduct;

      // Negated residual.
      a.Multiply (target, rd);
      rd.Add (source, - 1);
      double residual2 = RealMath.Dot (debug, debug);

      // Negated gradient squared
      a.MultiplyT (rd, ts);
      double gtg = RealMath.Dot (rs, rs);
      double residual1 = 0.0; // current residual

      // Negated direction
      double[] d = rs;

      double coef;

      try
      {
        if (!controller.StartIterations (0, Math.Sqrt (gtg) / norm))
	  return;
        do
        {
	  // 1) Compute norm of the direction
	  check ++;
	  a.Multiply (ts, td);
          coef = RealMath.Dot (dt, dt, m);
	  if (coef == 0)
	    break;
	  // The step length is -|g|^2 / |A d|^2.
	  coef = - gtg / coef;

	  // 2) Update the solution and residual vector
	  target.Add (ts, coef, n); 
	  if (check >= test) // recompute residual for true definition
	  { 
	    test += step;

	    RealMath.Axpy (dt, coef, dt, debug, m);
	    a.Multiply (target, rd);
	    rd.Add (source, - 1);
	    
	    residual2 = RealMath.Dot (debug, debug);
	    toll *= reduct;
	    reduct *= reduct2;
	    // The distance between the recurrence residual and the recomputed one measures the drift.
	    residual1 = RealMath.Dist2 (debug, dt, m);
	  }
	  else // compute in cheap and fast way
	  {
	    RealMath.Axpy (debug, coef, dt, debug);
	    coef = RealMath.Dot (debug, debug);
	    // Stop when the residual stops decreasing, or when it falls within toll times the drift,
	    // below which the recurrence is no longer reliable.
	    if (coef >= residual2 || coef <= toll * residual1)
              break;
	    residual2 = coef;
	  }

	  // 3) Update the search direction and compute its norm
	  a.MultiplyT (rd, td);
          coef = RealMath.Dot (dt, dt, n);
	  // The controller is given |A^T r| / |A^T b|.
	  if (coef == 0 || controller.NeedStopIterations (check, Math.Sqrt (coef) / norm))
	    break;
	  double gtgp = gtg;
	  gtg = coef;
	  // Beta is the new squared gradient norm over the old one.
	  coef /= gtgp;

	  // update direction
	  RealMath.Axpy (d, coef, d, dt);  
        }
        while (true);
      }
      finally
      {
        // Runs on every exit, including when StartIterations declines to start.
        controller.FinishIterations ();
      }
    }
  }
}
