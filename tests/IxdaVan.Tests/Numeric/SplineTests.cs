using LanviLin;
using LanviLin.Analytic;
using LanviLin.Polynomial;
using PelneLio;
using PelneLio.Approximation;
using PelneLio.Mining;
using PelneLio.Transformation;
using Xunit;

namespace IxdaVan.Tests.Numeric
{
    public class SplineTests
    {
        [Fact]
        public void BAndPSplinesInterpolateALine()
        {
            var source = new RealVector(new double[] { 1, 3, 5, 7, 9 });
            foreach (Spline s in new[] {
                BSplineInfo.CreateSpline(3, new UniformMesh(0, 1, 5), source),
                PSplineInfo.CreateSpline(3, new UniformMesh(0, 1, 5), source) })
            {
                Assert.Equal(4.0, s.Value(1.5), 8);
                Assert.Equal(9.0, s.Value(4.0), 8);
                Assert.Equal(2.0, PolynomialSplineInfo.CreateDerivative(s).Value(2.5), 8);
            }
        }

        [Fact]
        public void RadialSplineInterpolatesScatteredNodes()
        {
            var nodes = new RealVectors(new double[] { 0, 0, 4, 0, 0, 3, 4, 3, 1, 2, 3, 1 }, 2, 6);
            var mesh = ReducedMesh.Build(nodes, UniscaleReduction.Build(nodes), 0);
            Spline s = AnalyticSplineInfo.CreateSpline(new RbfSplineInfo(2, mesh), new RealVector(new double[] { 1, 9, 4, 0, 5, 2 }));
            Assert.Equal(5, s.Value(1, 2), 8);
            Assert.Equal(0, s.Value(4, 3), 8);
        }

        // The layer interpolator's path: nodes reduced to a unit box, classified, filtered of
        // outliers, then a radial-basis or multilinear regression over the kept nodes.
        [Fact]
        public void LayerSplineIsBuiltOverFilteredNodes()
        {
            int n = 6;
            var nodes = new RealVectors(2, n * n);
            var data = new RealVectors(3, n * n);
            var values = new RealVector(n * n);
            for (int i = 0; i < n * n; i++)
            {
                double x = 10 * (i % n), y = 10 * (i / n), v = 1 + 0.2 * x + 0.3 * y;
                nodes[i, 0] = data[i, 0] = x; nodes[i, 1] = data[i, 1] = y; data[i, 2] = values[i] = v;
            }
            values[14] += 50; // a spike in the observations that the filter drops
            UniscaleReduction reduction = UniscaleReduction.Build(nodes);
            ReducedMesh reduced = ReducedMesh.Build(nodes, reduction, 0);
            MeshClassifier classifier = MeshClassifier.Build(reduced.Mesh, 0.3);
            MeshFilter filter = MeshFilter.Build(classifier, new OutlierMetric(), values, 0.9, classifier.MinDistance / 2);
            RealVectors kept = filter.FilterNodes((RealVectors)reduced.Mesh);
            Assert.Equal(n * n - 1, kept.Count);
            var mesh = new ReducedMesh(reduction, (IRealMesh)kept.Clone());
            foreach (AnalyticSplineInfo info in new AnalyticSplineInfo[] { new RbfSplineInfo(1, mesh), new MultiLinearSplineInfo(mesh, 0) })
            {
                Solution solution = AnalyticSplineInfo.BuildRegression(info, data, new RealVectorSplitter(3, new byte[] { 0, 0, 1 }, 2), 0);
                Assert.Equal(1 + 0.2 * 45 + 0.3 * 45, ((Spline)solution.Approximator).Value(45, 45), 6);
            }
        }
    }
}
