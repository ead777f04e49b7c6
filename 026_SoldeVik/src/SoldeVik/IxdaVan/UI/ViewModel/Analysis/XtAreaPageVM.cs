/*
 * Page view model for a single area parameter. It wraps one child control view model built over
 * the page's primary parameter and binds the page's view to that child. Error text, completeness
 * and the label and slider flags are all forwarded to the child. When the primary parameter
 * changes, or the text value of any data source parameter changes, it tells the child that every
 * property changed so the bound view re-reads them all. On disposal the child is disposed before
 * the base class.
 */
using System.Windows.Controls;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel.Analysis
{
    public class XtAreaPageVM : XtBaseParamPageVM
    {
        /// <summary>
        /// Created once in the constructor and shared by the view, the forwarding properties and
        /// Dispose.
        /// </summary>
        private readonly XtAreaControlVM _areaControlVM;

        public XtAreaPageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName)
            : base(tool, toolVM, primaryParamName)
        {
            _areaControlVM = new XtAreaControlVM(tool, toolVM, this.PrimaryParam as IXtNumericParameter, null);
        }

        protected override UserControl ConstructView()
        {
            var view = new XtDistancePage() { DataContext = _areaControlVM };
            return view;
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, paramPropertyName);

            // Until the view has been built nothing is bound to it, so refresh notifications are
            // skipped.
            if (_pageControl == null)
            {
                return;
            }

            if (parameter == this.PrimaryParam)
            {
                // An empty property name signals that every property of the child changed, not
                // just one.
                _areaControlVM.OnPropertyChanged(string.Empty);
            }
            else if (parameter is IXtDataSourceParameter)
            {
                if (paramPropertyName == ParameterPropertyNames.Parameter.ValueAsText)
                {
                    _areaControlVM.OnPropertyChanged(string.Empty);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    if (_areaControlVM != null) { _areaControlVM.Dispose(); }
                }
            }

            base.Dispose(disposing);
        }

        public override string Error
        {
            get
            {
                return _areaControlVM.Error;
            }
        }

        public override bool Complete
        {
            get
            {
                if (this.PrimaryParam.ParamType == XtParameterType.Required)
                {
                    // A required parameter counts as complete only once the child holds a value;
                    // an optional one is always complete.
                    return _areaControlVM.Value != null;
                }
                return true;
            }
        }

        public bool ShowLabel
        {
            get { return _areaControlVM.ShowLabel; }
            set { _areaControlVM.ShowLabel = value; }
        }

        public bool ShowSlider
        {
            get { return _areaControlVM.ShowSlider; }
            set { _areaControlVM.ShowSlider = value; }
        }
    }
}
