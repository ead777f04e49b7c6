/*
 * Page view model that groups other parameter pages under one options title and reports on them as
 * a whole. It passes an empty primary parameter name to the base class. Its error text is the base
 * error followed by every non-blank subpage error, each ending in a newline. It counts as complete
 * only when that combined text is blank and every subpage is complete. It disposes its subpages
 * along with itself.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtOptionsPageVM : XtBaseParamPageVM
    {
        #region Fields
        private List<XtBaseParamPageVM> _subPages = new List<XtBaseParamPageVM>();
        #endregion

        public XtOptionsPageVM(IXtTool tool, XtBaseToolVM toolVM, string title = "", params XtBaseParamPageVM[] subpages)
            : base(tool, toolVM, "")
        {
            // A null or empty title falls back to the shared options resource string, as in the
            // other constructor.
            if (string.IsNullOrEmpty(title))
                title = Properties.Resources.ConvertGridToContours_Options;
            _title = title;
            _subPages.AddRange(subpages);
        }

        public XtOptionsPageVM(IXtTool tool, XtBaseToolVM toolVM, params XtBaseParamPageVM[] subpages)
            : base(tool, toolVM, "")
        {
            _title = Properties.Resources.ConvertGridToContours_Options;
            _subPages.AddRange(subpages);
        }

        #region Properties
        /// <summary>
        /// Sub view models.
        /// </summary>
        public ReadOnlyCollection<XtBaseParamPageVM> SubPages => _subPages.AsReadOnly();
        #endregion

        protected override UserControl ConstructView()
        {
            return new XtOptionsPage { DataContext = this };
        }

        public override string Error
        {
            get
            {
                var sb = new StringBuilder(base.Error);
                foreach (var supageErr in _subPages.Select(subPage => subPage.Error))
                {
                    if (!string.IsNullOrWhiteSpace(supageErr))
                        sb.AppendLine(supageErr);
                }

                // Trim removes the trailing newline left by the last AppendLine, so an error-free
                // page reports an empty string.
                return sb.ToString().Trim();
            }
        }

        public override bool Complete
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Error))
                {
                    // Even with no errors, each subpage must also report its own Complete as true.
                    // An empty subpage list counts as complete.
                    return _subPages.All(subPage => subPage.Complete);
                }

                return false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Subpages are disposed only on the first explicit disposal, while base.Dispose runs
            // on every call.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    foreach (var subPage in _subPages)
                    {
                        subPage.Dispose();
                    }
                }
            }

            base.Dispose(disposing);
        }
    }
}
