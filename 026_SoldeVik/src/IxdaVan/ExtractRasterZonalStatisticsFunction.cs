/*
 * Stores the XtExtractRasterZonalStatisticsTool instance in _xtTool; the constructor reruns for
 * every instance FunctionManager creates, including throwaway ones used for names.
 */
using SoldeVik.IxdaVan.Geoprocessing.Base;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Core.Utilities;

namespace IxdaVan
{
  internal sealed class ExtractRasterZonalStatisticsFunction : SoldeVikGPFunctionBase
  {
    public ExtractRasterZonalStatisticsFunction()
      : base()
    {
      _xtTool = XtSingleton<XtExtractRasterZonalStatisticsTool>.Instance;
    }
  }
}
