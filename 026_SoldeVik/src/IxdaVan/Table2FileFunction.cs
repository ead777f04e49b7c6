/*
 * Stores the XtTable2FileTool instance in _xtTool; FunctionManager discovers this subclass by
 * reflection and registers it.
 */
using SoldeVik.IxdaVan.Geoprocessing.Base;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;

namespace IxdaVan
{
  internal sealed class Table2FileFunction : SoldeVikGPFunctionBase
  {
    public Table2FileFunction()
      : base()
    {
      _xtTool = XtSingleton<XtTable2FileTool>.Instance;
    }
  }
}
