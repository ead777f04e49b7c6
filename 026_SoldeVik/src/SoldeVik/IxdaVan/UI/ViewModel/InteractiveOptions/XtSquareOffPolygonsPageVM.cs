/*
 * Page for squaring off polygons that wraps one maximum-deviation distance control, shows its own
 * WPF page bound to itself, and reports that control's error as the page error.
 */
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel.InteractiveOptions
{
    public sealed class XtSquareOffPolygonsPageVM : XtBaseParamPageVM
    {
        /// <summary>
        /// An empty string goes to the base constructor, and the title is then set from the
        /// square-off resource.
        /// </summary>
        public XtSquareOffPolygonsPageVM(IXtTool tool, XtBaseToolVM toolVM, string maxDeviationParameterName) : base(tool, toolVM, "")
        {
            _title = UI.Properties.Resources.InteractiveOptions_SquareOff_Title;
            // The control is bound to the tool parameter looked up in toolVM.Parameters under the
            // given name, so it edits that parameter directly.
            MaxDeviationVM = new XtDistanceControlVM(tool, toolVM, toolVM.Parameters[maxDeviationParameterName], null);
        }

        public XtDistanceControlVM MaxDeviationVM { get; }

        protected override System.Windows.Controls.UserControl ConstructView()
        {
            return new View.InteractiveOptions.XtSquareOffPolygonsPage{DataContext = this};
        }

        public override string Error => MaxDeviationVM.Error;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                MaxDeviationVM?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
