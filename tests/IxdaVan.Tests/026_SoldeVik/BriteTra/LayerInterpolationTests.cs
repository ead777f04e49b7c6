// Part 026, BriteTra: the layer interpolator's COM face, which builds and checks the parameters of an interpolation.
using System;
using BriteTra.LayerInterpolation;
using BriteTra.LayerInterpolation.Parameters;
using ESRI.ArcGIS.Geometry;
using Xunit;
using Method = BriteTra.LayerInterpolation.Parameters.InterpolationParameters.RegressionMethod;

namespace IxdaVan.Tests.BriteTra
{
    public class LayerInterpolationTests
    {
        private readonly ILayerInterpolator _interpolator = new LayerInterpolator();

        [Fact]
        public void ARasterIsLaidOutFromItsExtentAndCellSize()
        {
            var extent = new EnvelopeClass();
            extent.PutCoords(0, 0, 1020, 1025);

            var raster = _interpolator.CreateRasterParameters("/data", "dem", extent, LayerInterpolator.RasterType.Tiff, 50);
            extent.PutCoords(0, 0, 1, 1);

            Assert.Equal((20, 21, 1025.0), (raster.XCells, raster.YCells, raster.Envelope.UpperLeft.Y));
            Assert.Equal("TIFF", _interpolator.GetRasterTypeName(raster.OutputRasterType));
            Assert.Throws<ArgumentNullException>(() => _interpolator.CreateRasterParameters("/data", "dem", new EnvelopeClass(), LayerInterpolator.RasterType.Grid, 50));
        }

        [Fact]
        public void InterpolationParametersKeepAccuracyAndOutlierProbabilityInRange()
        {
            var parameters = _interpolator.CreateInterpolationParameters(Method.CubicRadialLinearTending, 4, 0.75, 0.5, 10);

            Assert.Equal(1000, parameters.GetFilteringNodesCount(2000));
            Assert.Equal(4, _interpolator.CalculateRecommendedNeighboursCount(2000, _interpolator.GetDefaultAccuracy()));
            Assert.Throws<ArgumentOutOfRangeException>(() => _interpolator.CreateInterpolationParameters(Method.CubicRadialLinearTending, 4, 0.75, 0.49, 10));
            Assert.Throws<ArgumentOutOfRangeException>(() => _interpolator.CreateInterpolationParameters(Method.CubicRadialLinearTending, 4, 0.75, 1, 10));
            Assert.Throws<ArgumentOutOfRangeException>(() => _interpolator.CreateInterpolationParameters(Method.CubicRadialLinearTending, 4, 0, 0.5, 10));
            Assert.Throws<ArgumentOutOfRangeException>(() => _interpolator.CalculateRecommendedNeighboursCount(2000, 1.5));
        }

        [Fact]
        public void AnInterpolationNeedsASourceAndAProgressor()
        {
            Assert.Throws<ArgumentNullException>(() => _interpolator.CreateInterpolationSourceParameters(null, "value"));
            Assert.Throws<ArgumentNullException>(() => _interpolator.CreateInterpolationRasterDataset(null, null, null, null));
        }
    }
}
