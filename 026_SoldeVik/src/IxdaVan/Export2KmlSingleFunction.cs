/*
 * Assigns the XtExport2KmlSingleTool instance to _xtTool whenever FunctionManager instantiates
 * this function for a lookup, name or scan.
 */
using SoldeVik.IxdaVan.Geoprocessing.Base;
using SoldeVik.IxdaVan.Utilities;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;

namespace IxdaVan
{
    internal sealed class Export2KmlSingleFunction : SoldeVikGPFunctionBase
    {
        public Export2KmlSingleFunction()
            : base()
        {
            _xtTool = XtSingleton<XtExport2KmlSingleTool>.Instance;
        }
    }
}
