/*
 * Smoothing page that wraps one level-of-detail distance control, shows its own WPF page bound to
 * itself, passes that control's error through unchanged, and disposes the control with the page.
 */
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel.InteractiveOptions
{
    public sealed class XtSmoothPageVM : XtBaseParamPageVM
    {
        /// <summary>
        /// An empty string goes to the base constructor, and the title is then set from the
        /// smoothing resource.
        /// </summary>
        public XtSmoothPageVM(IXtTool tool, XtBaseToolVM toolVM, string levelOfDetailParameterName) : base(tool, toolVM, "")
        {
            _title = UI.Properties.Resources.InteractiveOptions_Smooth_Title;
            // The control is bound to the tool parameter looked up in toolVM.Parameters under the
            // given name.
            LevelOfDetailVM = new XtDistanceControlVM(tool, toolVM, toolVM.Parameters[levelOfDetailParameterName], null);
        }

        public XtDistanceControlVM LevelOfDetailVM { get; }

        protected override System.Windows.Controls.UserControl ConstructView()
        {
            return new View.InteractiveOptions.XtSmoothPage{DataContext = this};
        }

        public override string Error => LevelOfDetailVM.Error;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                LevelOfDetailVM?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
