/*
 * Points the inherited _xtTool at the XtFeatureStatisticsTool_AppendNewFields instance;
 * FunctionManager picks up this non-abstract subclass during its assembly scan and keys it by
 * Name.
 */
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using SoldeVik.IxdaVan.Geoprocessing.Base;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;

namespace IxdaVan
{
  internal sealed class FeatureStatisticsAppendNewFieldsFunction : SoldeVikGPFunctionBase
  {
    public FeatureStatisticsAppendNewFieldsFunction()
      : base()
    {
      _xtTool = XtSingleton<XtFeatureStatisticsTool_AppendNewFields>.Instance;
    }
  }
}
