/*
 * Stores the XtPolylines2PolygonsTool instance in the inherited _xtTool; FunctionManager discovers
 * this concrete subclass and keys it by Name.
 */
using SoldeVik.IxdaVan.Geoprocessing.Base;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.PolylinesToPolygons;

namespace IxdaVan
{
  internal sealed class Polylines2PolygonsFunction : SoldeVikGPFunctionBase
  {
    public Polylines2PolygonsFunction()
      : base()
    {
        _xtTool = XtSingleton<XtPolylines2PolygonsTool>.Instance;
    }
  }
}
