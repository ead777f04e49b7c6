/*
 * Builds a tool's options page from two of its parameters. The constructor wraps the NumberToNear
 * and SearchRadius parameters in distance-control view models, and ConstructView creates the page
 * with this object as its data context. When the SearchRadius parameter changes, its view model is
 * told to refresh every binding. Disposal releases the radius view model before the base class.
 */
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// ViewModel for <see cref="XtNearOptionsPage"/>.
    /// </summary>
    public sealed class XtNearOptionsPageVM : XtBaseParamPageVM
    {
        #region CONSTRUCTOR

        /// <summary>
        /// Initializes a new instance of the <see cref="XtNearOptionsPageVM"/> class.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="toolVm">The toolVM.</param>
        public XtNearOptionsPageVM(IXtTool tool, XtBaseToolVM toolVm)
            : base(tool, toolVm)
        {
            _title = Resources.XtNearOptionsPage_DisplayName;
            // The count control is built with its slider hidden, so only the value field is shown.
            NearestFeaturesCountVM = new XtDistanceControlVM(tool, toolVm,
                _toolVM.Parameters[XTN.ParamName.NumberToNear]) { ShowSlider = false };
            SearchRadiusVM = new XtDistanceControlVM(tool, toolVm, _toolVM.Parameters[XTN.ParamName.SearchRadius] as IXtNumericParameter);
        }
        #endregion

        #region METHODS

        protected override UserControl ConstructView()
        {
            return new XtNearOptionsPage() { DataContext = this };
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, paramPropertyName);
            // Passing an empty property name raises a change notification that WPF bindings treat
            // as all properties having changed.
            if (parameter.Name == XTN.ParamName.SearchRadius)
                SearchRadiusVM.OnPropertyChanged(string.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            // Child disposal runs only on the first explicit call, not again and not on the
            // finalizer path.
            if (!IsDisposed && disposing)
            {
                if (SearchRadiusVM != null)
                    SearchRadiusVM.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region PROPERTIES

        public XtDistanceControlVM NearestFeaturesCountVM
        {
            get;
        }

        public XtDistanceControlVM SearchRadiusVM
        {
            get;
        }

        #endregion
    }
}
