/*
 * View model for the density tool's options page, exposing cell-size and area child view models
 * for a view to bind to. Whenever the units or value of a watched parameter change, it asks the
 * tool to validate that parameter against the full parameter set. The result is stored under the
 * cell-size control's messages. Any parameter property change then makes the tool view model
 * re-evaluate its errors. The page counts as complete once the "CellSize" parameter is not empty.
 */
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtDensityOptionsPageVM : XtBaseParamPageVM
    {
        #region Fields

        public XtDistanceControlVM CellSizeVM { get; }
        public XtAreaControlVM AreaControlVM { get; }

        #endregion

        #region Constructor
        
        #endregion

        #region Method Overrides

        protected override UserControl ConstructView()
        {
            return new XtDensityOptionsPage() { DataContext = this };
        }

        public override string Error
        {
            // Only the cell-size control's error is reported, so an area problem never appears
            // here.
            get { return CellSizeVM.Error; }
        }

        public override bool Complete
        {
            get { return !CellSizeParam.IsEmpty; }
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            // Only unit or value changes trigger validation. The result replaces the messages held
            // under the "cellSizeControl" key.
            if (paramPropertyName == XtLengthValueParameter.PropertyNames.Units || paramPropertyName == XtLengthValueParameter.PropertyNames.Value)
            {
                IXtValidationResult result = _tool.ValidateParameter(parameter, _toolVM.Parameters);
                CellSizeVM.Messages.SetMessages("cellSizeControl", result);
            }

            // Runs for every parameter property change, including ones that skipped validation
            // above.
            _toolVM.OnErrorPropertyChange();
        }
                
        protected override void Dispose(bool disposing)
        {
            // Child view models are disposed at most once and only on an explicit dispose; the
            // base class is always called last.
            if (IsDisposed == false)
            {
                if (disposing)
                {
                    CellSizeVM?.Dispose();
                    AreaControlVM?.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Helper Methods

        private IXtNumericParameter CellSizeParam
        {
            // The "as" cast yields null if the stored parameter is not numeric.
            get { return _toolVM.Parameters["CellSize"] as IXtNumericParameter; }
        }
        public IXtParameter AreaUnitsParam
        {
            get { return _toolVM.Parameters["AreaUnits"]; }
        }

        #endregion
    }
}
