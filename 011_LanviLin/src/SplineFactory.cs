using System;

using PelneLio;
using PelneLio.Approximation;

namespace LanviLin {
    /// <summary>
    /// Spline factory uses a spline fitter to fit splines of the same type.
    /// </summary>
    [Serializable]
    public abstract class SplineFactory : ApproximatorFactory {
        /// <summary>
        /// Provides a spline fitter for this factory.
        /// </summary>
        public abstract SplineFitter Fitter { get; }

        /// <summary>
        /// Calculates an interpolation or approximation spline over the source information
        /// using the specified accuracy.
        /// </summary>
        /// <param name="source">
        /// The real vector to be approximated using the spline.
        /// </param>
        /// <param name="target">
        /// The vector for target coefficients of the spline.
        /// </param>
        /// <param name="epsilon">
        /// The smoothing parameter for the spline.
        /// </param>
        /// <returns>
        /// The efficiency bound involved into the regularization, or <c>epsilon</c> if there was no efficiency bound.
        /// </returns>
        public abstract double Calculate(RealVector source, RealVector target, double epsilon);

        /// <summary>
        /// Prepares the vector of weights for data points.
        /// </summary>
        /// <param name="weights">The vector of weights.</param>
        public void PrepareWeights(RealVector weights) {
            // Weights only take effect on the smoothing path; ConstructSpline ignores them when
            // epsilon is not positive.
            Fitter.PrepareWeights(weights);
        }

        /// <summary>
        /// Prepares the solver for the spline fitting using the specified smoothing parameter.
        /// </summary>
        /// <param name="alpha">The smoothing parameter: zero for the interpolation.</param>
        public void PrepareSolver(double alpha) {
            Fitter.PrepareSolver(alpha);
        }

        public override IApproximatorInfo Info { get { return Fitter.Info; } }
        public override int SourceSize { get { return Fitter.SourceSize; } }
        public override bool Prepared { get { return Fitter.Prepared; } }
        public override void Flush() { Fitter.Flush(); }
        public override Approximator NewApproximator(int count) {
            return new Spline(Info, count);
        }

        /// <summary>
        /// Calculates an interpolation or approximation spline over the source information with default accuracy.
        /// </summary>
        /// <param name="source">
        /// The real vector to be approximated using the spline.
        /// </param>
        /// <param name="epsilon">
        /// The smoothing parameter for the spline: zero for interpolation, positive for ridge regularization.
        /// </param>
        /// <returns>
        /// The interpolation or regular approximation spline over the specified information.
        /// </returns>
        public Spline ConstructSpline(RealVector source, double epsilon) {
            return ConstructSpline(source, epsilon, null);
        }

        /// <summary>
        /// Calculates an interpolation or approximation spline over the source information
        /// using the specified accuracy.
        /// </summary>
        /// <param name="source">
        /// The real vector to be approximated using the spline.
        /// </param>
        /// <param name="epsilon">
        /// The smoothing parameter for the spline: zero for interpolation, positive for ridge regularization.
        /// </param>
        /// <param name="weights">
        /// The weights of interpolated data in the diagonal matrix used to smooth the spline.
        /// </param>
        /// <returns>
        /// The interpolation or regular approximation spline over the specified information.
        /// </returns>
        public Spline ConstructSpline(RealVector source, double epsilon, RealVector weights) {
            // Any epsilon of zero or below, negatives included, means interpolation, and the
            // weights are ignored.
            if (epsilon <= 0) {
                PrepareSolver(0);
                return (Spline)NewApproximator(source);
            }
            // Weights must be in place before Calculate selects the smoothing parameter.
            PrepareWeights(weights);
            // One coefficient vector, filled in place by Calculate.
            Spline spline = (Spline)NewApproximator(1);
            Calculate(source, spline.Vector(0), epsilon);
            return spline;
        }
    }
}
