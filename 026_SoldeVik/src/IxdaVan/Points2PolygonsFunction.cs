/*
 * Sets _xtTool to the XtPoints2PolygonsTool instance; FunctionManager finds and registers this
 * subclass by reflection.
 */
using SoldeVik.IxdaVan.Geoprocessing.Base;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.PointsToPolygons;

namespace IxdaVan
{
  internal sealed class Points2PolygonsFunction : SoldeVikGPFunctionBase
  {

    public Points2PolygonsFunction()
      : base()
    {
      _xtTool = XtSingleton<XtPoints2PolygonsTool>.Instance;
    }
  }
}
