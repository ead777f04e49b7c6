/*
 * Stores the XtModifyTableTool instance in _xtTool; this concrete subclass is picked up by
 * FunctionManager's scan of the executing assembly.
 */
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using SoldeVik.IxdaVan.Geoprocessing.Base;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.ModifyTable;


namespace IxdaVan
{
  internal sealed class ModifyTableFunction : SoldeVikGPFunctionBase
  {

    public ModifyTableFunction()
      : base()
    {
      _xtTool = XtSingleton<XtModifyTableTool>.Instance;
    }
  }
}
