/*
 * Builds a page that edits two numeric parameters through one XtDoubleDistanceControlVM. One is
 * the base page's primary parameter and the other is looked up by name in the tool's parameters,
 * and the page title is taken from that second parameter's label. Change notifications handled by
 * the base are forwarded to the inner control as a full refresh once the page control exists.
 * Error, completeness and ShowLabel are read from that control.
 */
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtDoubleDistancePageVM : XtBaseParamPageVM
    {
        private XtDoubleDistanceControlVM _doubleDistanceControlVM;

        public XtDoubleDistancePageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName, string secondaryParamName)
            : base(tool, toolVM, primaryParamName)
        {
            var secondaryParam = toolVM.Parameters[secondaryParamName] as IXtNumericParameter;

            // Both parameters go to one control, so the pair is edited and validated together
            // rather than as two separate pages.
            _doubleDistanceControlVM = new XtDoubleDistanceControlVM(tool, toolVM, PrimaryParam as IXtNumericParameter, secondaryParam, null);    

            // This replaces any title set by the base, so the page is captioned by the secondary
            // parameter, not the primary one.
            _title = ((IXtParameter)secondaryParam).Label;
        }

        protected override UserControl ConstructView()
        {
            return new XtDoubleDistancePage { DataContext = _doubleDistanceControlVM };
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, paramPropertyName);

            // While _pageControl is null nothing is refreshed, but the base handling above has
            // already run.
            if (_pageControl == null)
                return;

            if (parameter == PrimaryParam)
            {
                // An empty property name is the WPF binding convention for "all properties
                // changed", so every binding on the control re-reads its value.
                _doubleDistanceControlVM.OnPropertyChanged(string.Empty);
            }
            else if (parameter is IXtDataSourceParameter)
            {
                // For data-source parameters only a ValueAsText change triggers a refresh; other
                // property changes on them are ignored.
                if (paramPropertyName == ParameterPropertyNames.Parameter.ValueAsText)
                {
                    _doubleDistanceControlVM.OnPropertyChanged(string.Empty);
                }
            }
        }

        public override string Error
        {
            get
            {
                return _doubleDistanceControlVM.Error;
            }
        }

        public override bool Complete
        {
            get
            {
                // Only enum-typed primary parameters are checked, and base.Complete is not
                // consulted. For example, an enum parameter with Value set but ValueMax null gives
                // false, and any non-enum type gives true.
                XtParameterType paramType = PrimaryParam.ParamType;

                if (paramType != XtParameterType.XtEnumValueParameter)
                    return true;

                // The value is read as dynamic so the null test works whatever type the control
                // exposes.
                dynamic value = _doubleDistanceControlVM.Value;

                if (value == null)
                    return false;

                return _doubleDistanceControlVM.ValueMax != null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (_doubleDistanceControlVM != null)
                        _doubleDistanceControlVM.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        public bool ShowLabel
        {
            get { return _doubleDistanceControlVM.ShowLabel; }
            set { _doubleDistanceControlVM.ShowLabel = value; }
        }
    }
}
