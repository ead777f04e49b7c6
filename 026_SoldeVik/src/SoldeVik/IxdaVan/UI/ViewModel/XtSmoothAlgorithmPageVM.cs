/*
 * Backs the page for choosing a smoothing algorithm and, for Bezier interpolation, a
 * level-of-detail value. The algorithm is the page's primary parameter. The Algorithm property
 * reads and writes it, and each write pushes the whole parameter set to the tool. Level of detail
 * is a slider-enabled distance control over the tolerance parameter. Error and Complete consider
 * that control only while BEZIER_INTERPOLATION is selected.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    using System.Collections.Generic;
    using SoldeVik.IxdaVan.Tools;
    using SoldeVik.IxdaVan.Core.Enums;
    using SoldeVik.IxdaVan.Core.Utilities;
    using SoldeVik.IxdaVan.UI.Common;
    using SoldeVik.IxdaVan.UI.View;
    using SoldeVik.IxdaVan.Core;

    public sealed class XtSmoothAlgorithmPageVM : XtBaseParamPageVM
    {
        #region constructors & destructors

        private XtDistanceControlVM _levelOfDetail;

        public XtSmoothAlgorithmPageVM(IXtTool tool, XtBaseToolVM toolVM)
            : base(tool, toolVM, ToolOptions.SmoothAlgorithmParamName)
        {
            // LevelOfDetailParameter uses "as", so a tolerance parameter that is not numeric
            // reaches the control as null.
            _levelOfDetail = new XtDistanceControlVM(tool, toolVM, LevelOfDetailParameter);
            _levelOfDetail.ShowSlider = true;
        }

        #endregion

        #region overrides

        protected override System.Windows.Controls.UserControl ConstructView()
        {
            return new XtSmoothAlgorithmPage { DataContext = this };
        }

        /// <summary>
        /// Only a Value change of the map distance parameter is forwarded, as a Visibility refresh
        /// on the level-of-detail control. Other parameters and properties are ignored.
        /// </summary>
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            if (paramPropertyName == ParameterDescriptor.Value)
            {
                switch (parameter.Name)
                {
                    case ToolOptions.MapDistanceParamName:
                        _levelOfDetail.OnPropertyChanged(ParameterDescriptor.Visibility);
                        break;
                    default:
                        break;
                }
            }
        }

        public override string Error
        {
            get
            {
                // Starts empty, so any algorithm other than BEZIER_INTERPOLATION reports no error.
                // base.Error is never consulted here.
                string error = string.Empty;

                switch (Algorithm)
                {
                    case SmoothingAlgorithm.BEZIER_INTERPOLATION:
                        error = _levelOfDetail.Error;
                        break;
                    default:
                        break;
                }

                return error;
            }
        }

        public override bool Complete
        {
            get
            {
                var algorithm = Algorithm;
                switch (algorithm)
                {
                    case SmoothingAlgorithm.BEZIER_INTERPOLATION:
                        // The non-short-circuit "&" evaluates both sides. The result is true only
                        // when the base page is complete and a level-of-detail value exists.
                        return base.Complete
                            & _levelOfDetail.Value.HasValue;
                    default:
                        return base.Complete;
                }
            }
        }

        #endregion

        #region public methods

        public SmoothingAlgorithm Algorithm
        {
            get { return ((XtEnumValueParameter<SmoothingAlgorithm>)_toolVM.Parameters[ToolOptions.SmoothAlgorithmParamName]).Value; }
            set
            {
                // The lambda forms derive the notified property name from the expression. The tool
                // update sits between the two notifications, so listeners see the tool already
                // updated.
                OnPropertyChanging(() => this.Algorithm);
                ((XtEnumValueParameter<SmoothingAlgorithm>)_toolVM.Parameters[ToolOptions.SmoothAlgorithmParamName]).Value = value;
                _tool.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged(() => this.Algorithm);
            }
        }

        public IEnumerable<EnumUIItem<SmoothingAlgorithm>> Methods
        {
            get { return EnumUIItem<SmoothingAlgorithm>.Wrap(null); }
        }

        public XtDistanceControlVM LevelOfDetailVM
        {
            get { return _levelOfDetail; }
        }

        private IXtNumericParameter LevelOfDetailParameter
        {
            get { return _toolVM.Parameters[ToolOptions.TolerenceParamName] as IXtNumericParameter; }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // Releases the level-of-detail control on the first explicit dispose before
                    // the base cleans up.
                    if (_levelOfDetail != null)
                        _levelOfDetail.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
