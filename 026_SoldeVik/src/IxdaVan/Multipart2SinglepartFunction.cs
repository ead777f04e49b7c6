/*
 * Assigns the XtMultipart2SinglepartTool instance to _xtTool whenever FunctionManager instantiates
 * this function for a scan, name or lookup.
 */
using SoldeVik.IxdaVan.Geoprocessing.Base;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;

namespace IxdaVan
{
    internal sealed class Multipart2SinglepartFunction : SoldeVikGPFunctionBase
  {

        public Multipart2SinglepartFunction()
      : base()
    {
            _xtTool = XtSingleton<XtMultipart2SinglepartTool>.Instance;
    }
  }
}
