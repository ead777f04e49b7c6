/*
 * A parameter page that hands its primary parameter, as a numeric parameter, to an
 * XtDistanceControlVM and shows it in an XtDistancePage bound to that view model. Error, ShowLabel
 * and ShowSlider pass straight through to the control view model, which is disposed along with the
 * page. While _pageControl is set, a change to the primary parameter, or to the ValueAsText
 * property of any data source parameter, makes the control view model refresh all of its bindings.
 */
using System.Windows.Controls;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtDistancePageVM : XtBaseParamPageVM
    {
        private XtDistanceControlVM _distanceControlVM;

        public XtDistancePageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName)
            : base(tool, toolVM, primaryParamName)
        {
            // The as cast yields null when the primary parameter is not an IXtNumericParameter,
            // and the control view model receives that null as it is.
            _distanceControlVM = new XtDistanceControlVM(tool, toolVM, this.PrimaryParam as IXtNumericParameter);
        }

        protected override UserControl ConstructView()
        {
            return new XtDistancePage()
            {
                DataContext = _distanceControlVM
            };
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, paramPropertyName);

            if (_pageControl == null)
                return;
            if (parameter == PrimaryParam)
                _distanceControlVM.OnPropertyChanged(string.Empty);
            else if (parameter is IXtDataSourceParameter && paramPropertyName == ParameterPropertyNames.Parameter.ValueAsText)
                _distanceControlVM.OnPropertyChanged(string.Empty);
        }

        public override string Error
        {
            get
            {
                return _distanceControlVM.Error;
            }
        }

        public override bool Complete
        {
            get
            {
                // A page whose primary parameter is not of Distance type counts as complete; a
                // Distance parameter needs the control view model to hold a value.
                return PrimaryParam.ParamType != Core.XtParameterType.Distance || _distanceControlVM.Value.HasValue;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed && disposing && _distanceControlVM != null)
                _distanceControlVM.Dispose();
            base.Dispose(disposing);
        }

        public bool ShowLabel
        {
            get
            {
                return _distanceControlVM.ShowLabel;
            }
            set
            {
                _distanceControlVM.ShowLabel = value;
            }
        }

        public bool ShowSlider
        {
            get
            {
                return _distanceControlVM.ShowSlider;
            }
            set
            {
                _distanceControlVM.ShowSlider = value;
            }
        }
    }
}
