/*
 * Page for simplifying shapes that pairs a tolerance distance control with a minimum-area control,
 * builds its own WPF page with itself as data context, and reports their combined errors.
 */
using System;
using System.Linq;

namespace SoldeVik.IxdaVan.UI.ViewModel.InteractiveOptions
{
    public sealed class XtSimplifyPageVM : XtBaseParamPageVM
    {
        public XtDistanceControlVM ToleranceVM
        {
            get;
        }

        public XtAreaControlVM MinAreaVM
        {
            get;
        }

        protected override System.Windows.Controls.UserControl ConstructView()
        {
            return new View.InteractiveOptions.XtSimplifyPage{DataContext = this};
        }

        /// <summary>
        /// Blank child errors are dropped and the rest joined by newlines, so the result is empty
        /// when both controls are valid.
        /// </summary>
        public override string Error => string.Join(Environment.NewLine, new[] {ToleranceVM.Error, MinAreaVM.Error}.Where(e => !string.IsNullOrWhiteSpace(e)));

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ToleranceVM?.Dispose();
                MinAreaVM?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
