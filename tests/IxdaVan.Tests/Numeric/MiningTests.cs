using System;
using PelneLio;
using PelneLio.Mining;
using PelneLio.Preparation;
using PelneLio.Transformation;
using Xunit;

namespace IxdaVan.Tests.Numeric
{
    public class MiningTests
    {
        [Fact]
        public void LeastSquaresFitsALine()
        {
            // Rows (1, x | y) for y = 1 + 2x, off by 0.1, -0.2, 0.1.
            var fitter = new LeastSquares.Fitter(2, 1);
            double[] xs = { 0, 1, 2 }, ys = { 1.1, 2.8, 5.1 };
            for (int i = 0; i < 3; i++)
            {
                RealVector row = fitter.NextRow();
                row[0] = 1; row[1] = xs[i]; row[2] = ys[i];
                fitter.ProcessRow();
            }
            LeastSquares fit = fitter.Fit();
            RealVector line = fit.Solutions.Vector(0);
            Assert.Equal(1.0, line[0], 10);
            Assert.Equal(2.0, line[1], 10);
            Assert.Equal(Math.Sqrt(0.02), fit.FittingErrors[0], 10);
            Assert.Throws<ArgumentException>(() => new LeastSquares.Fitter(-1, 1));
        }

        [Fact]
        public void ConstrainedFitKeepsTheConstraint()
        {
            // The constraint row (1, 0 | 1) fixes the intercept at 1; the slope is then sum x(y - 1) / sum x^2.
            var fitter = new LeastSquares.Fitter(2, 1);
            fitter.ApplyConstraints(new Bravania.Matrices.DenseMatrix(new double[] { 1, 0, 1 }, 1, 3), 0);
            double[] xs = { 0, 1, 2 }, ys = { 0.9, 3.1, 5.0 };
            for (int i = 0; i < 3; i++)
            {
                RealVector row = fitter.NextRow();
                row[0] = 1; row[1] = xs[i]; row[2] = ys[i];
                fitter.ProcessRow();
            }
            RealVector line = fitter.Fit().Solutions.Vector(0);
            Assert.Equal(1.0, line[0], 10);
            Assert.Equal(2.02, line[1], 10);
            Assert.Throws<ArgumentException>(() => new LeastSquares.Fitter(2, 1).ApplyConstraints(new Bravania.Matrices.DenseMatrix(1, 4), 0));
        }

        [Fact]
        public void OrthogonalReductionDropsTheDegenerateDirection()
        {
            // Points on the diagonal: after centring on (1, 1) and scaling by 1/2, the direction
            // (1, -1) carries nothing and is projected out, so (1, 3) -> (0, 1) -> (0.5, 0.5).
            var points = new RealVectors(new double[] { 0, 0, 1, 1, 2, 2 }, 2, 3);
            IReduction r = OrthogonalReduction.Build(points, UniscaleReduction.Build(points), 1e-9);
            var p = new double[2];
            r.ReducePoint(new RealPointer(new double[] { 1, 3 }), p, 0);
            Assert.Equal(0.5, p[0], 9);
            Assert.Equal(0.5, p[1], 9);
        }

        [Fact]
        public void StatisticsGiveMeanDeviationAndCorrelation()
        {
            var v = new RealVectors(new double[] { 1, -2, 2, -4, 3, -6 }, 2, 3);
            Statistics s = Statistics.Build(v, 1);
            Assert.Equal(new[] { 2.0, -4.0 }, s.Mean);
            Assert.Equal(new[] { 1.0, 2.0 }, s.Deviation);
            Assert.Equal(-1.0, s.Correlation[0, 0], 10);
            Assert.Throws<ArgumentException>(() => Statistics.Build(v, 3));
        }

        [Fact]
        public void CalibratorsMapValuesBothWays()
        {
            var log = new LogCalibrator(0, 10, Math.Log(2));
            Assert.Equal(Math.Log(2), log.Calibrate(10), 10);
            Assert.Equal(10, log.BackCalibrate(log.Calibrate(10)), 10);
            Assert.Equal(0, log.Calibrate(-5));
            Assert.Equal(2, new CutOffCalibrator(2, 0.5).Calibrate(6));
            Assert.Equal(1, new BooleanCalibrator().CalibrateObject("True"));
            Assert.Equal(1, new BooleanCalibrator().CalibrateObject(7.0));
            Assert.Throws<ArgumentException>(() => new LogCalibrator(0));
        }
    }
}
