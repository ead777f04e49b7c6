using System;

namespace PelneLio.Approximation {
  /// <summary>Generator of the Gauss quadrature formulae</summary>
  [Serializable]
  public sealed class GaussQuadrature: ICloneable {
    private int nodesNumber;
    /// <summary>
    /// The defaults x0 = 0 and h = 1 give the interval [-1, 1].
    /// </summary>
    private double x0, h = 1d;
    private double[] x, w;

    public GaussQuadrature(int degree) {
      // Degree 19 needs 10 nodes, the largest table below.
      if(degree < 0 || degree > 19)
        throw new ArgumentException("The polynomial degree " + degree + " is out of range [0,19]");
      // An n-node Gauss rule is exact for polynomials up to degree 2n - 1. For example, degree 5
      // gives 3 nodes, exact up to degree 5.
      nodesNumber = degree / 2 + 1;
      // Each table holds only the nonnegative half of the symmetric nodes and their weights, with
      // a zero node stored last and once when the count is odd. Node(2k) and Node(2k + 1) are the
      // mirrored pair built from x[k], and with an odd count the last even index lands on the zero
      // node.
      switch(nodesNumber) {
        case 1:
          this.x = new double[] { 0 };
          this.w = new double[] { 2 };
          break;
        case 2:
          this.x = new double[] { 0.5773502691896257 };
          this.w = new double[] { 1 };
          break;
        case 3:
          this.x = new double[] { 0.7745966692414834, 0 };
          this.w = new double[] { 0.5555555555555556, 0.8888888888888888 };
          break;
        case 4:
          this.x = new double[] { 0.8611363115940526, 0.33998104358485626 };
          this.w = new double[] { 0.34785484513745385, 0.6521451548625461 };
          break;
        case 5:
          this.x = new double[] { 0.906179845938664, 0.5384693101056831, 0 };
          this.w = new double[] { 0.23692688505618908, 0.47862867049936647, 0.5688888888888889 };
          break;
        case 6:
          this.x = new double[] { 0.932469514203152, 0.6612093864662645, 0.2386191860831969 };
          this.w = new double[] { 0.17132449237917036, 0.3607615730481386, 0.46791393457269104 };
          break;
        case 7:
          this.x = new double[] { 0.9491079123427585, 0.7415311855993945, 0.4058451513773972, 0 };
          this.w = new double[] { 0.1294849661688697, 0.27970539148927664, 0.3818300505051189, 0.4179591836734694 };
          break;
        case 8:
          this.x = new double[] { 0.9602898564975363, 0.7966664774136267, 0.525532409916329, 0.1834346424956498 };
          this.w = new double[] { 0.10122853629037626, 0.22238103445337448, 0.31370664587788727, 0.362683783378362 };
          break;
        case 9:
          this.x = new double[] { 0.9681602395076261, 0.8360311073266358, 0.6133714327005904, 0.3242534234038089, 0 };
          this.w = new double[] { 0.08127438836157441, 0.1806481606948574, 0.26061069640293544, 0.31234707704000286, 0.3302393550012598 };
          break;
        case 10:
          this.x = new double[] { 0.9739065285171717, 0.8650633666889845, 0.6794095682990244, 0.4333953941292472, 0.14887433898163122 };
          this.w = new double[] { 0.06667134430868814, 0.1494513491505806, 0.21908636251598204, 0.26926671930999635, 0.29552422471475287 };
          break;
      }
    }

    /// <summary>The number of the quadrature nodes used to calculate integral</summary>
    public int NodesNumber { get { return nodesNumber; } }

    /// <summary>Sets the asymmetric bounds to integrate functions, instead of [-1,1] provided by default</summary>
    /// <param name="a">The lower bound</param>
    /// <param name="b">Then upper bound</param>
    public void SetInterval(double a, double b) {
      // Maps [-1, 1] onto [a, b]. For example, a = 0 and b = 4 give center 2 and half-width 2, so
      // every weight is scaled by 2.
      x0 = (b + a) / 2d;
      h = (b - a) / 2d;
    }

    /// <summary>The lower bound of integration interval</summary>
    public double LowerBound { get { return x0 - h; } }

    /// <summary>The upper bound of integration interval</summary>
    public double UpperBound { get { return x0 + h; } }

    /// <summary>The scale coefficient for asymmetric intervals</summary>
    /// <remarks>The value de-norms the internal coordinates,
    /// and correspondingly, the weights of the nodes</remarks>
    public double Scale { get { return h; } }

    /// <summary>Weight of i-th node</summary>
    /// <returns>Weight of the quadrature node in [-<see cref="Scale"/>, Scale]</returns>
    public double Weight(int i) { return w[i / 2] * h; }

    /// <summary>Location of i-th node</summary>
    /// <returns>Node of the quadrature in [<see cref="LowerBound"/>, <see cref="UpperBound"/>]</returns>
    public double Node(int i) { return i % 2 == 0 ? x0 - x[i / 2] * h : x0 + x[i / 2] * h; }

    /// <summary>Weight of i-th node, w.r.t interval [-1,1]</summary>
    /// <param name="i">Index of node, in [0, nodeCount - 1]</param>
    public double NonscaledWeight(int i) { return w[i / 2]; }

    /// <summary>Clones this object</summary>
    /// <returns>A clone of this object, which contains absolutely the same information</returns>
    public object Clone() { return MemberwiseClone(); }
  }
}
