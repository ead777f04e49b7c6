/*
 * Page for dispersing points that pairs a tolerance and a radius distance control, builds its own
 * WPF page with itself as data context, and reports both controls' validation errors as one.
 */
using System;
using System.Linq;

namespace SoldeVik.IxdaVan.UI.ViewModel.InteractiveOptions
{
    public sealed class XtDispersePointsPageVM : XtBaseParamPageVM
    {
        public XtDistanceControlVM ToleranceVM
        {
            get;
        }

        public XtDistanceControlVM RadiusVM
        {
            get;
        }

        protected override System.Windows.Controls.UserControl ConstructView()
        {
            return new View.InteractiveOptions.XtDispersePointsPage{DataContext = this};
        }

        /// <summary>
        /// Blank child errors are dropped and the rest joined by newlines, so the result is empty
        /// when both controls are valid.
        /// </summary>
        public override string Error => string.Join(Environment.NewLine, new[] {ToleranceVM.Error, RadiusVM.Error}.Where(e => !string.IsNullOrWhiteSpace(e)));

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ToleranceVM?.Dispose();
                RadiusVM?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
