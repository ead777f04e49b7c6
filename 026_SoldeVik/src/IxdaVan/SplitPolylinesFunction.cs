/*
 * Binds the XtSplitPolylinesTool instance to _xtTool; FunctionManager registers this concrete
 * subclass by reflection under its Name.
 */
using SoldeVik.IxdaVan.Geoprocessing.Base;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;

namespace IxdaVan
{
  internal sealed class SplitPolylinesFunction : SoldeVikGPFunctionBase
  {
      public SplitPolylinesFunction()
      : base()
    {
      _xtTool = XtSingleton<XtSplitPolylinesTool>.Instance;
    }
  }
}
