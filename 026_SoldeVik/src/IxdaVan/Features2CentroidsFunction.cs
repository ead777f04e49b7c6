/*
 * Sets _xtTool to the XtFeatures2CentroidsTool instance; as a concrete SoldeVikGPFunctionBase
 * subclass, it is discovered and keyed by Name in FunctionManager.
 */
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.IxdaVan.Geoprocessing.Base;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Core.Utilities;

namespace IxdaVan
{
  internal sealed class Features2CentroidsFunction : SoldeVikGPFunctionBase
  {
    public Features2CentroidsFunction()
      : base()
    {
      _xtTool = XtSingleton<XtFeatures2CentroidsTool>.Instance;
    }
  }
}
