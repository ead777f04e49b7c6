using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Event data for a tool run: the tool and the parameters it runs with.
    /// </summary>
    public class XtToolParametersEventArgs : XtComponentEventArgs
    {
        public XtToolParametersEventArgs(IXtTool tool, IXtParameters parameters)
            : base(tool)
        {
            Parameters = parameters;
        }

        public IXtTool Tool => (IXtTool)Component;

        public IXtParameters Parameters { get; }
    }
}
