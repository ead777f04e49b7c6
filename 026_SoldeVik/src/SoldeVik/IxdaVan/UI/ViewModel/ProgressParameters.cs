/*
 * Plain settable data holder carrying a message, a title, cancel and background flags, and an
 * XtGpResult, with no logic of its own.
 */
using System.Linq.Expressions;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class ProgressParameters
    {
        public string Message { get; set; }
        public string Title { get; set; }
        public bool IsCancelable { get; set; }
        public bool IsBackgroundable { get; set; }
        public Tools.Geoprocessing.XtGpResult Result { get; set; }
    }
}
