using System;
using System.Collections.Generic;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Event data naming the component (tool) an event is about, with any extra values for its report.
    /// </summary>
    public class XtComponentEventArgs : EventArgs
    {
        public XtComponentEventArgs(IXtComponent component)
        {
            Component = component;
        }

        public IXtComponent Component { get; }

        public IDictionary<string, object> CustomParameters { get; set; }

        public string Message { get; set; }
    }
}
