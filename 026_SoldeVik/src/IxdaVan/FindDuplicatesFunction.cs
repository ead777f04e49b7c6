/*
 * Wires the XtFindDuplicatesTool instance into _xtTool each time FunctionManager creates this
 * function during scanning, naming or lookup.
 */
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using SoldeVik.IxdaVan.Geoprocessing.Base;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;


namespace IxdaVan
{
  internal sealed class FindDuplicatesFunction : SoldeVikGPFunctionBase
  {
    public FindDuplicatesFunction()
      : base()
    {
      _xtTool = XtSingleton<XtFindDuplicatesTool>.Instance;
    }
  }
}
