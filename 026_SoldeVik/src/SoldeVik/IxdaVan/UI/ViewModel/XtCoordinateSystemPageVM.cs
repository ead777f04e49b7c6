/*
 * Page view model for the tool's output spatial reference parameter. It finds the parameter by a
 * fixed name in the tool view model's parameter collection and lazily creates a spatial reference
 * control view model over it. Its view is bound to the page itself, so the view reaches the child
 * through OutputSpatialReferenceControlVM. Completeness and error text combine the base page's
 * results with the child's, but the child is only consulted while the parameter is enabled.
 */
using System.Text;
using System.Windows.Controls;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Catalog;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtCoordinateSystemPageVM : XtBaseParamPageVM
    {
        /// <summary>
        /// Null until OutputSpatialReferenceControlVM is first read; Dispose disposes it only if it
        /// was created.
        /// </summary>
        private XtSpatialReferenceControlVM _spatialReferenceControlVM;

        public XtCoordinateSystemPageVM(IXtTool tool, XtBaseToolVM toolVM)
            : base(tool, toolVM, Parameters.OutputSpatialReference)
        {
        }

        private XtCoordinateSystemParameter OutputSpatialReferenceParam
        {
            // Direct cast, so a parameter of another type under this name throws instead of
            // yielding null.
            get { return (XtCoordinateSystemParameter)_toolVM.Parameters[Parameters.OutputSpatialReference]; }
        }

        public XtSpatialReferenceControlVM OutputSpatialReferenceControlVM
        {
            get { return _spatialReferenceControlVM ?? (_spatialReferenceControlVM = new XtSpatialReferenceControlVM(_tool, _toolVM, this.OutputSpatialReferenceParam)); }
        }

        public override bool Complete
        {
            get
            {
                if (!base.Complete)
                {
                    return false;
                }

                // A disabled parameter never blocks completion, and in that case the child is not
                // created or asked.
                return this.OutputSpatialReferenceParam.Enabled == false || this.OutputSpatialReferenceControlVM.Complete;
            }
        }

        public override string Error
        {
            get
            {
                // Starts from the base error text; the child's error is appended on its own line
                // only when it is not blank.
                var sb = new StringBuilder(base.Error);

                if (this.OutputSpatialReferenceParam.Enabled == true)
                {
                    string outputSpatialReferenceControlError = this.OutputSpatialReferenceControlVM.Error;
                    if (!string.IsNullOrWhiteSpace(outputSpatialReferenceControlError))
                    {
                        sb.AppendLine(outputSpatialReferenceControlError);
                    }
                }

                return sb.ToString();
            }
        }

        protected override UserControl ConstructView()
        {
            var view = new XtCoordinateSystemPage2() { DataContext = this };
            return view;
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    if (_spatialReferenceControlVM != null) { _spatialReferenceControlVM.Dispose(); }
                }
            }

            base.Dispose(disposing);
        }
    }
}
