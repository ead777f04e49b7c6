/*
 * Assigns the XtUpdatePolygonFeaturesTool instance to the inherited _xtTool field; the constructor
 * reruns for every instance FunctionManager creates, including those made only to read metadata.
 */
using SoldeVik.IxdaVan.Geoprocessing.Base;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;

namespace IxdaVan
{
  internal sealed class UpdatePolygonFeaturesFunction : SoldeVikGPFunctionBase
  {
    public UpdatePolygonFeaturesFunction()
      : base()
    {
      _xtTool = XtSingleton<XtUpdatePolygonFeaturesTool>.Instance;
    }
  }
}
