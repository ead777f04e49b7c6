using System;
using PelneLio;
using PelneLio.Approximation;
using PelneLio.Transformation;
using Bravania.Util;

namespace LanviLin {
    /// <summary>
    /// A smooth interpolation to scattered data.
    /// <para>
    /// To build a spline instance use instance in
    /// <see cref="SplineInfo"/> or a derived class.
    /// </para>
    /// <para>
    /// Besides function interpolation, the class <see cref="Spline"/>
    /// supports derivative interpolation, i.e., in general functional
    /// interpolation.
    /// </para>
    /// </summary>
    [Serializable]
    public class Spline : Approximator {
        public Spline(IApproximatorInfo info) : this(info, 1) {}

        public Spline(IApproximatorInfo info, double[] data) : this(info, data, 1) {}

        /// <summary>
        /// A negative count allocates no data. The array holds count times info.DataSize values,
        /// e.g. 4 points with DataSize 2 give 8 values.
        /// </summary>
        public Spline(IApproximatorInfo info, int count) : this(info, new double[Math.Max(count, 0)*info.DataSize], count, true) {}

        public Spline(IApproximatorInfo info, int count, bool byVector) : this(info, new double[Math.Max(count, 0)*info.DataSize], count, byVector) {}

        public Spline(IApproximatorInfo info, double[] data, int count) : this(info, data, count, true) {}

        public Spline(IApproximatorInfo info, double[] data, int count, bool byVector) : base(info, data, count, byVector) {}

        public Spline(IApproximatorInfo info, IReduction reduction, double[] data, int count, bool byVector) : base(info, reduction, data, count, byVector) {}

        /// <summary>
        /// Evaluates the <c>index</c>th derivative at <c>x</c>.
        /// </summary>
        /// <param name="x">The point to evaluate.</param>
        /// <param name="index">The indicator to the derivative order.</param>
        public double Derivative(double x, int index) {
            // Index 0 is a plain evaluation and skips the derivative preparation. Any other index
            // selects a functional, and a negative index throws.
            if (index == 0) {
                return Value(x);
            }
            else {
                PrepareDerivative(x, index);
                return Functional(index);
            }
        }

        /// <summary>
        /// Evaluates the <c>index</c>th derivative at <paramref name="x"/> and
        /// writes the derivatives to <paramref name="target"/>.
        /// </summary>
        /// <param name="x">The point to evaluate.</param>
        /// <param name="index">The indicator to the derivative order.</param>
        /// <param name="target">The target, if <code>null</code> a new instance is created.</param>
        /// <returns> The same instance as <paramref name="target"/> does, if it is
        /// different from <code>null</code>, otherwise a new instance.
        /// </returns>
        public RealPointer Derivatives(double x, int index, RealPointer target) {
            if (index == 0) {
                return Values(x, target);
            }
            else {
                PrepareDerivative(x, index);
                return Functionals(index, target);
            }
        }

        /// <summary>
        /// The point must be prepared in the workspace before Functional or Functionals reads the
        /// result for that index.
        /// </summary>
        private void PrepareDerivative(double x, int index) {
            if (index < 0) {
                throw new ArgumentException("Negative derivative index");
            }
            Workspace.PreparePoint(x);
        }

		/// <summary>
        /// Evaluates <paramref name="d"/> at <paramref name="p"/>.
        /// </summary>
        /// <param name="p">The vector to evaluate.</param>
        /// <param name="d">The operator or null for an evaluation.</param>
        public double PointFunctional(RealPointer p, PointOperator d) {
            return Functional(PreparePointFunctional(p, d));
        }

        /// <summary>
        /// Evaluates <paramref name="d"/>  at <paramref name="p"/> and writes
        /// the results to <paramref name="target"/>.
        /// </summary>
        /// <param name="p">The vector to evaluate.</param>
        /// <param name="d">The operator or null for an evaluation.</param>
        /// <param name="target">The data container of the results, if null a new instance is created.</param>
        /// <returns>
        /// Returns the data container where the results are stored.
        /// </returns>
        public RealPointer PointFunctionals(RealPointer p, PointOperator d, RealPointer target) {
            return Functionals(PreparePointFunctional(p, d), target);
        }

        /// <summary>
        /// The operator is reduced with the workspace reduction so its dimension matches the
        /// prepared, reduced point. A null operator passes through and means plain evaluation.
        /// </summary>
        private PointOperator PreparePointFunctional(RealPointer p, PointOperator d) {
            Workspace.PreparePoint(p);
            return d==null ? null : d.Reduce(Workspace.Reduction);
        }
    }
}
