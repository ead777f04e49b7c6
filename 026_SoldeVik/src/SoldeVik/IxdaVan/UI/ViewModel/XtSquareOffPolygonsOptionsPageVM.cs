/*
 * Options page for squaring off polygons, built with an empty primary parameter name and titled
 * from OptionsPageTitle. It wraps the "MaxDeviation" int parameter in a distance control whose
 * Error becomes the page's Error. The page is complete only when that parameter is non-empty and
 * has a value. When the "OutputCS" display value changes to USER, the "CoordinateSystemVM"
 * parameter is handed to the tool as the output coordinate system.
 */
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.Core.Enums;


namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtSquareOffPolygonsOptionsPageVM : XtBaseParamPageVM
    {
        public XtSquareOffPolygonsOptionsPageVM(IXtTool tool, XtBaseToolVM toolVM)
            : base(tool, toolVM, "")
        {
            _title = Resources.OptionsPageTitle;

            // MaxDeviationParameter is resolved through _toolVM here, so "MaxDeviation" must exist
            // as an int parameter before this page is built.
            MaxDeviationVM = new XtDistanceControlVM(tool, toolVM, MaxDeviationParameter, null);
        }

        #region View Model Properties

        public XtDistanceControlVM MaxDeviationVM { get; private set; }

        public XtIntValueParameter MaxDeviationParameter
        {
            // The parameter is looked up on every access rather than cached, and the cast throws
            // if the stored parameter is not an XtIntValueParameter.
            get { return (XtIntValueParameter)_toolVM.Parameters["MaxDeviation"]; }
        }

        #endregion

        protected override System.Windows.Controls.UserControl ConstructView()
        {
            return new View.XtSquareOffPolygonsOptionsPage { DataContext = this };
        }

        public override string Error
        {
            get
            {
                return MaxDeviationVM.Error;
            }
        }

        public override bool Complete
        {
            get
            {
                // base.Complete is not consulted. An empty parameter gives false; otherwise the
                // result depends on whether Value has a value, so 5 gives true and null gives
                // false.
                if (MaxDeviationParameter.IsEmpty)
                    return false;
                if (MaxDeviationParameter.Value.HasValue)
                    return true;
                return false;
            }
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, paramPropertyName);

            // Only DisplayValue changes on "OutputCS" that land on USER reach the tool; any other
            // option leaves the output coordinate system untouched.
            if (parameter.Name == "OutputCS")
            {
                if (paramPropertyName == ParameterPropertyNames.Parameter.DisplayValue)
                {
                    if (((XtEnumValueParameter<OutputCSOption>)parameter).Value == OutputCSOption.USER)
                    {
                        XtCoordinateSystemParameter outputCoordinateSystemParam = (XtCoordinateSystemParameter)_toolVM.Parameters["CoordinateSystemVM"];

                        (_tool as XtSquareOffPolygonsTool).SetOutputCoordinateSystem(outputCoordinateSystemParam);
                    }
                }
            }
         }
        
        /// <summary>
        /// base.Dispose runs inside the IsDisposed check, so a second Dispose call does nothing at
        /// all, base included.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (MaxDeviationVM != null)
                        MaxDeviationVM.Dispose();
                }

                base.Dispose(disposing);
            }
        }
    }
}
