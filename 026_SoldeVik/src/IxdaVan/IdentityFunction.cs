/*
 * Binds the XtIdentityTool instance to the inherited _xtTool; FunctionManager finds this subclass
 * by reflection and registers it under its Name.
 */
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using SoldeVik.IxdaVan.Geoprocessing.Base;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.Identity;

namespace IxdaVan
{
  internal sealed class IdentityFunction : SoldeVikGPFunctionBase
  {
    public IdentityFunction()
      : base()
    {
      _xtTool = XtSingleton<XtIdentityTool>.Instance;
    }
  }
}
