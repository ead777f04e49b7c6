using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using BriteTra.Common;
using BriteTra.LayerInterpolation.Parameters;

namespace BriteTra.LayerInterpolation
{
    /// <summary>
    /// The interface that COM clients of <see cref="LayerInterpolator"/> call: the parameter holders' factories,
    /// the limits and defaults they are checked against, and the interpolation itself.
    /// </summary>
    [ComVisible(true)]
    public interface ILayerInterpolator
    {
        IRasterParameters CreateRasterParameters(string workspacePath, string rasterName, IEnvelope rasterEnvelope,
            LayerInterpolator.RasterType rasterType, double cellSize);

        IInterpolationParameters CreateInterpolationParameters(InterpolationParameters.RegressionMethod method,
            int meanNeighbours, double accuracy, double outlierProbability, double cellSize);

        IInterpolationSourceParameters CreateInterpolationSourceParameters(IFeatureClass fc, string valueFieldName);

        string GetRasterTypeName(LayerInterpolator.RasterType rasterType);

        string GetInterpolationMethodName(InterpolationParameters.RegressionMethod method);

        int GetRasterMaxResolution();

        int GetRecommendedNodesCount();

        double GetDefaultAccuracy();

        double GetMinOutlierProbability();

        int CalculateCellsCount(double length, double cellSize);

        int CalculateRecommendedNeighboursCount(int nodesCount, double accuracy);

        IRasterDataset CreateInterpolationRasterDataset(IInterpolationSourceParameters sourceParams,
            IInterpolationParameters interpolationParams, IRasterParameters rasterParams, IProgressor progressor);
    }
}
