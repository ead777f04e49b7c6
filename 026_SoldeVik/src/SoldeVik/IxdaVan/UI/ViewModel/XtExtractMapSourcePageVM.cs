/*
 * A page view-model for choosing the extraction map's input features type, which it stores in the
 * tool's "input_type" enum parameter, paired with a nested selector page bound to the input
 * features data source parameter. The constructor configures that selector, and Initialize and
 * Dispose pass straight through to it. Error and Complete consult the selector only when the type
 * is SelectedFeatures, while Warning always comes from it. When the data source parameter's text
 * value changes, the page raises a DataContext change on the selector.
 */
using System.Diagnostics;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;
using Res = SoldeVik.IxdaVan.UI.Properties.Resources;
using ST = SoldeVik.IxdaVan.Core.Enums.ExtractionSourceType;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtExtractMapSourcePageVM : XtBaseParamPageVM
    {
        #region Constructors

        public XtExtractMapSourcePageVM(IXtTool tool, XtBaseToolVM toolVM)
            : base(tool, toolVM, XtExtractMap.ParamNames.INPUT_FEATURES_TYPE)
        {
            // The selector page edits the input features data source parameter and is tagged with
            // the InputDataPathChangedBy statistics property.
            _dataSourceSelector = new XtDataSourceSelectorXPageVM(tool, toolVM, XtExtractMap.ParamNames.INPUT_FEATURES_DATA_SOURCE)
            {
                ChangedByStatisticsProperty = Statistics. StatisticsPropertyType.InputDataPathChangedBy
            };
            _dataSourceSelector.DataContext.ShowSelectedObjectsOption = false;
            // InitialUpdate runs after the selected-objects option is hidden but before the label
            // and command flags are set.
            _dataSourceSelector.DataContext.InitialUpdate();
            _dataSourceSelector.DataContext.QuickLinksLabel = Res.ExtractMap_InputFeatures_ChooseLayers;
            _dataSourceSelector.DataContext.ShowCatalogCommand = false;
            _dataSourceSelector.DataContext.ShowFavoritesCommand = false;
            _dataSourceSelector.DataContext.ShowHistoryCommand = false;
            // Use-selection is hidden and warnings are shown, which feeds the Warning property
            // below.
            _dataSourceSelector.ShowUseSelection = false;
            _dataSourceSelector.ShowWarnings = true;
        }
        #endregion

        #region Overrides of XtBaseParamPageVM

        /// <summary>
        /// Constructs new View associated with this View-Model.
        /// </summary>
        /// <returns>New associated View.</returns>
        protected override UserControl ConstructView()
        {
            // The assertion only runs in debug builds.
            Debug.Assert(_dataSourceSelector != null);
            return new XtExtractMapSourcePage { DataContext = this };
        }

        /// <summary>
        /// Called when property of one of the currently associated parameters has changed.
        /// </summary>
        /// <param name="parameter">Parameter which property has changed.</param>
        /// <param name="paramPropertyName">Name of the just changed parameter's property.</param>
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            // Only ValueAsText changes are handled, and the switch ignores every parameter other
            // than the input data source.
            if (paramPropertyName == ParameterPropertyNames.Parameter.ValueAsText) {
                switch (parameter.Name) {
                    case XtExtractMap.ParamNames.INPUT_FEATURES_DATA_SOURCE:
                        _dataSourceSelector.OnPropertyChanged("DataContext");
                        break;
                }
            }
        }

        /// <summary>
        /// Empty unless SelectedFeatures is chosen, so selector errors cannot block other input
        /// types.
        /// </summary>
        public override string Error
        {
            get
            {
                string msg = string.Empty;
                if (InputFeaturesType == ST.SelectedFeatures)
                    msg = _dataSourceSelector.Error;

                return msg;
            }
        }

        public override string Warning
        {
            get
            {
                // Not filtered by input type, so selector warnings surface whatever type is
                // chosen.
                return _dataSourceSelector.Warning;
            }
        }

        public override bool Complete
        {
            get
            {
                // For example, with any type other than SelectedFeatures the result reduces to
                // base.Complete.
                return base.Complete && (InputFeaturesType != ST.SelectedFeatures || _dataSourceSelector.Complete);
            }
        }

        public override void Initialize()
        {
            _dataSourceSelector.Initialize();
        }
        #endregion

        #region Properties
        public ST InputFeaturesType
        {
            get
            {
                // The hard cast throws InvalidCastException if "input_type" is not an enum
                // parameter of this type.
                return ((XtEnumValueParameter<ST>)_toolVM.Parameters["input_type"]).Value;
            }
            set
            {
                OnPropertyChanging(() => InputFeaturesType);
                {
                    var parameter = (XtEnumValueParameter<ST>)_toolVM.Parameters["input_type"];
                    parameter.Value = value;

                    // After the new value is written, the tool recalculates dependent parameters
                    // before the changed parameter is validated and listeners are notified.
                    _tool.UpdateParameters(_toolVM.Parameters, null);

                    IXtValidationResult result = _tool.ValidateParameter(parameter, _toolVM.Parameters, null, false, true);
                }
                OnPropertyChanged(() => InputFeaturesType);
            }
        }

        public bool UseSelectedLayers
        {
            get;
            set;
        }

        public XtDataSourceSelectorXPageVM DataSourceSelectorVM
        {
            get
            {
                return _dataSourceSelector;
            }
        }
        #endregion

        #region Overrides of Base Functions

        protected override void Dispose(bool disposing)
        {
            // The IsDisposed check makes repeated calls harmless; the selector page is released
            // only on the explicit disposing path.
            if (IsDisposed) // Avoid multiple calls of Dispose
                return;

            if (disposing)
            {
                if (_dataSourceSelector != null)
                    _dataSourceSelector.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Private Members
        private XtDataSourceSelectorXPageVM _dataSourceSelector;
        #endregion
    }
}
