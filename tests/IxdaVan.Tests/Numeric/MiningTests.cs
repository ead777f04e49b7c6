using System;
using PelneLio;
using PelneLio.Mining;
using PelneLio.Preparation;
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
