using System.Runtime.InteropServices;

namespace BriteTra.LayerInterpolation.Parameters
{
    /// <summary>
    /// How <see cref="LayerInterpolator"/> interpolates: the regression method, the neighbours searched, the noise
    /// filtering's outlier probability and the number of nodes the filtering keeps.
    /// </summary>
    [ComVisible(true)]
    public interface IInterpolationParameters
    {
        int MeanNeighbours { get; }

        double OutlierProbability { get; }

        InterpolationParameters.RegressionMethod Method { get; }

        int GetFilteringNodesCount(int nodesCount);
    }
}
