/*
 * Adds the area threshold for polygon decomposition to the common feature conversion parameters.
 */
using SoldeVik.IxdaVan.Tools;

namespace IxdaVan
{
  internal sealed class PolygonDecomposeParameters : FeatureConversionParameters
  {
    private double areaThreshold;

    public double AreaThreshold
    {
      get
      {
        return areaThreshold;
      }
      set
      {
        areaThreshold = value;
      }
    }
  }
}
