/*
 * Wires the XtSimplifyPolylinesTool instance into the inherited _xtTool whenever FunctionManager
 * builds this function for a scan, name or lookup.
 */
using SoldeVik.IxdaVan.Geoprocessing.Base;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.SimplifyPolylines;

namespace IxdaVan
{
    internal sealed class SimplifyPolylinesFunction : SoldeVikGPFunctionBase
  {
    public SimplifyPolylinesFunction()
      : base()
    {
        _xtTool = XtSingleton<XtSimplifyPolylinesTool>.Instance;
    }
  }
}
