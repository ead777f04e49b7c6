/*
 * Sets the inherited _xtTool to the XtSplitPolygonsTool instance each time FunctionManager creates
 * this function.
 */
using SoldeVik.IxdaVan.Geoprocessing.Base;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;

namespace IxdaVan
{
  internal sealed class SplitPolygonsFunction : SoldeVikGPFunctionBase
  {
      public SplitPolygonsFunction()
      : base()
    {
      _xtTool = XtSingleton<XtSplitPolygonsTool>.Instance;
    }
  }
}
