/*
 * Assigns the XtSimplifyPolygonsTool instance to _xtTool; FunctionManager's assembly scan
 * registers this subclass under its Name.
 */
using SoldeVik.IxdaVan.Geoprocessing.Base;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.SimplifyPolygons;

namespace IxdaVan
{
    internal sealed class SimplifyPolygonsFunction : SoldeVikGPFunctionBase
  {
    public SimplifyPolygonsFunction()
      : base()
    {
        _xtTool = XtSingleton<XtSimplifyPolygonsTool>.Instance;
    }
  }
}
