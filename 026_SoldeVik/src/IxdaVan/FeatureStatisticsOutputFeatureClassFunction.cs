/*
 * Binds the XtFeatureStatisticsTool_OutputFeatureClass instance to _xtTool; FunctionManager
 * registers this class under its Name and creates a fresh instance, rerunning this constructor,
 * for each function or name request.
 */
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.IxdaVan.Geoprocessing.Base;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;

namespace IxdaVan
{
  internal sealed class FeatureStatisticsOutputFeatureClassFunction : SoldeVikGPFunctionBase
  {

    public FeatureStatisticsOutputFeatureClassFunction()
      : base()
    {
      _xtTool = XtSingleton<XtFeatureStatisticsTool_OutputFeatureClass>.Instance;
    }
  }
}
