/*
 * Binds the XtPoints2PolylinesTool instance to _xtTool each time FunctionManager creates an
 * instance of this function.
 */
using SoldeVik.IxdaVan.Geoprocessing.Base;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.PointsToPolylines;

namespace IxdaVan
{
  internal sealed class Points2PolylinesFunction : SoldeVikGPFunctionBase
  {
    public Points2PolylinesFunction()
      : base()
    {
      _xtTool = XtSingleton<XtPoints2PolylinesTool>.Instance;
    }
  }
}
