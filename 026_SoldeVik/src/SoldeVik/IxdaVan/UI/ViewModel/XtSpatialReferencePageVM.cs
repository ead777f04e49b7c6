/*
 * Builds a tool parameter page for a coordinate system parameter. It wraps a spatial reference
 * control view model made from the page's primary parameter. The page's view gets that control
 * view model as its data context. The page reports the control's error and warning, and it is
 * complete only when both the base page and the control are. Disposing the page disposes the
 * control view model.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    using System.Windows.Controls;

    using SoldeVik.Utils;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Tools;
    using SoldeVik.IxdaVan.UI.View;

    public class XtSpatialReferencePageVM : XtBaseParamPageVM
    {
        private XtSpatialReferenceControlVM _spatialReferenceControlVM;

        /// <summary>The constructor.</summary>
        public XtSpatialReferencePageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName)
            : base(tool, toolVM, primaryParamName)
        {
            // PrimaryParam is cast with as, so a primary parameter of any other type reaches the
            // control as null.
            _spatialReferenceControlVM = new XtSpatialReferenceControlVM(tool, toolVM, PrimaryParam as XtCoordinateSystemParameter);
        }

        /// <summary>The ConstructView method.</summary>
        protected override UserControl ConstructView()
        {
            return new XtSpatialReferenceControl { DataContext = _spatialReferenceControlVM };
        }


        protected override void Dispose(bool disposing)
        {
            // to avoid repeat dispose
            if (!IsDisposed && disposing)
            {
                if (_spatialReferenceControlVM != null)
                    _spatialReferenceControlVM.Dispose();
            }
            // Base disposal runs in every case, after the owned control view model has been
            // released.
            base.Dispose(disposing);
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, paramPropertyName);
        }

        public override string Error
        {
            get
            {
                return _spatialReferenceControlVM.Error;
            }
        }

        public override string Warning
        {
            get
            {
                return _spatialReferenceControlVM.Warning;
            }
        }

        public override bool Complete
        {
            get
            {
                // The base check is evaluated first and short-circuits, so the control is asked
                // only when the base page is complete.
                return base.Complete && _spatialReferenceControlVM.Complete;
            }
        }
    }
} //end of namespace SoldeVik.IxdaVan.UI.ViewModel
