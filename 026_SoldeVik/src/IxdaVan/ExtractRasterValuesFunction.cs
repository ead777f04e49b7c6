/*
 * Binds the XtExtractRasterValuesTool instance to the inherited _xtTool field; FunctionManager's
 * scan finds this concrete subclass and registers it by Name.
 */
using SoldeVik.IxdaVan.Geoprocessing.Base;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Core.Utilities;

namespace IxdaVan
{
  internal sealed class ExtractRasterValuesFunction : SoldeVikGPFunctionBase
  {
    public ExtractRasterValuesFunction()
      : base()
    {
      _xtTool = XtSingleton<XtExtractRasterValuesTool>.Instance;
    }
  }
}
