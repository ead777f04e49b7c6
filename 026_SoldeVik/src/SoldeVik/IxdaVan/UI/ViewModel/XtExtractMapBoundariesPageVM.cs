/*
 * A page view-model for choosing how the map extraction area is bounded, reading and writing the
 * choice directly through the tool's boundaries enum parameter. It builds two nested view-models
 * in its constructor: a layer selector bound to the features data source parameter and an extent
 * control bound to the area extent parameter. Error and Complete defer to whichever nested
 * view-model matches the current choice, so only that sub-dialog can block the page. Setting the
 * choice makes the tool update every parameter before the change notification goes out, and
 * Dispose releases both nested view-models.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using TO = SoldeVik.IxdaVan.Core.Enums.ExtractionBoundaries;
using Res = SoldeVik.IxdaVan.UI.Properties.Resources;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel;
using System.Windows.Controls;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Core.Validation;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtExtractMapBoundariesPageVM : XtBaseParamPageVM
    {
        #region Constructors

        public XtExtractMapBoundariesPageVM(IXtTool tool, XtBaseToolVM toolVM)
            : base(tool, toolVM, XtExtractMap.ParamNames.BOUNDARIES)
        {
            // Computed once here because the property is get-only, so later changes to the
            // parameter's allowed values are not reflected.
            IsGraphicsAvailable = GetGraphicsAvailable();

            // The selector edits the features data source parameter; the cast throws
            // InvalidCastException if that parameter has another type.
            _dataSourceSelectorVM = new XtDataSourceSelectorVM(tool, toolVM,
                (IXtDataSourceParameter)toolVM.Parameters[XtExtractMap.ParamNames.FEATURES_DATA_SOURCE], false, null);
            // The quick links get the features-layer label, and the catalog, favorites and history
            // commands are hidden.
            _dataSourceSelectorVM.QuickLinksLabel = Res.ExtractMap_Boundaries_FeaturesLayer;
            _dataSourceSelectorVM.ShowCatalogCommand = false;
            _dataSourceSelectorVM.ShowFavoritesCommand = false;
            _dataSourceSelectorVM.ShowHistoryCommand = false;

            _extentVM = new XtExtentControlVM(tool, toolVM, (XtExtentParameter)toolVM.Parameters[XtExtractMap.ParamNames.AREA_EXTENT]);
        }
        #endregion

        #region Overrides of XtBaseParamPageVM

        /// <summary>
        /// Constructs new View associated with this View-Model.
        /// </summary>
        /// <returns>New associated View.</returns>
        protected override UserControl ConstructView()
        {
            // Binding the view to this instance lets it reach ExtractionArea and both nested
            // view-models.
            return new XtExtractMapBoundariesPage { DataContext = this };
        }
        #endregion

        #region Overrides of XtBasePageVM

        /// <summary>
        /// Called when property of one of the currently associated parameters has changed.
        /// </summary>
        /// <param name="parameter">Parameter which property has changed.</param>
        /// <param name="paramPropertyName">Name of the just changed parameter's property.</param>
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
        }

        /// <summary>
        /// For MapExtent or BoundariesLayer this returns the matching nested error; for any other
        /// choice, such as Graphics, it returns an empty string.
        /// </summary>
        public override string Error
        {
            get
            {
                var boundaries = ExtractionArea;

                string msg = string.Empty;
                if (boundaries == TO.MapExtent)
                    msg = _extentVM.Error;
                else if (boundaries == TO.BoundariesLayer)
                    msg = _dataSourceSelectorVM.Error;

                return msg;
            }
        }

        /// <summary>
        /// For example, with BoundariesLayer chosen and an incomplete layer selection, the result
        /// is false even when base.Complete is true; other choices depend only on base.Complete.
        /// </summary>
        public override bool Complete
        {
            get
            {
                var boundaries = ExtractionArea;
                bool ready = true;

                if (boundaries == TO.MapExtent)
                    ready = _extentVM.Complete;
                else if (boundaries == TO.BoundariesLayer)
                    ready = _dataSourceSelectorVM.Complete;

                return base.Complete && ready;
            }
        }

        #endregion

        #region Overrides of Base Functions

        protected override void Dispose(bool disposing)
        {
            // The IsDisposed check makes repeated calls harmless.
            if (IsDisposed) // Avoid multiple calls of Dispose
                return;

            // Nested view-models are released only on the explicit disposing path, before the base
            // class finishes its own cleanup.
            if (disposing)
            {
                if (_dataSourceSelectorVM != null)
                    _dataSourceSelectorVM.Dispose();

                if (_extentVM != null)
                    _extentVM.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the nested DataSourceSelectorVM representing a select-a-layer sub-dialog.
        /// </summary>
        public XtDataSourceSelectorVM DataSourceSelectorVM
        {
            get
            {
                return _dataSourceSelectorVM;
            }
        }

        /// <summary>
        /// Gets the nested ExtentControlVM representing a select-an-extent sub-dialog.
        /// </summary>
        public XtExtentControlVM ExtentVM
        {
            get { return _extentVM; }
        }

        /// <summary>
        /// Gets or sets the chosen extraction source type.
        /// </summary>
        public TO ExtractionArea
        {
            // There is no backing field, so the value always mirrors the parameter; a missing or
            // differently typed parameter makes BoundariesParameter null and throws here.
            get { return BoundariesParameter.Value; }
            set
            {
                OnPropertyChanging(() => ExtractionArea);
                BoundariesParameter.Value = value;
                // Updating the tool's parameters before OnPropertyChanged lets dependent
                // parameters settle before listeners react to the new choice.
                _tool.UpdateParameters(_toolVM.Parameters, null);

                OnPropertyChanged(() => ExtractionArea);
            }
        }
        /// <summary>
        /// Gets whether graphics is available in the current document.
        /// </summary>
        public bool IsGraphicsAvailable { get; }
        #endregion

        #region Private Methods + Properties
        private bool GetGraphicsAvailable()
        {
            // Graphics counts as available only when it is among the enum parameter's allowed
            // values.
            return BoundariesParameter.Values.Contains(TO.Graphics);
        }

        /// <summary>
        /// Gets the boundaries parameter.
        /// </summary>
        private XtEnumValueParameter<TO> BoundariesParameter
        {
            // Looked up on every access; the `as` cast yields null rather than throwing when the
            // parameter has a different type.
            get { return _toolVM.Parameters[XtExtractMap.ParamNames.BOUNDARIES] as XtEnumValueParameter<TO>; }
        }
        #endregion

        #region Members

        private XtDataSourceSelectorVM _dataSourceSelectorVM;
        private XtExtentControlVM _extentVM;

        #endregion
    }
}
