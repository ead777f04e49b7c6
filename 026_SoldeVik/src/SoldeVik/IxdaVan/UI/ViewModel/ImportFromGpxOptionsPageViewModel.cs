/*
 * Builds the options page of the GPX import dialog from two parameters handed in by the caller, so
 * it looks nothing up in the tool's parameter collection. The coordinate-system parameter is
 * wrapped in a spatial reference control view model. The collection parameter is wrapped in an
 * item selector, and that selector is wrapped in a values button view model. Complete and Error
 * add the spatial reference control's result to the base result, but only while that parameter is
 * enabled. Dispose releases both child view models before the base disposes.
 */
using System;
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View.Pages;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class ImportFromGpxOptionsPageViewModel : XtBaseParamPageVM
    {
        #region Constructor

        private XtCoordinateSystemParameter _spatialReferenceParameter;
        private XtCollectionParameter _timeZoneInfoParameter;

        /// <summary>
        /// The base receives an empty string as its primary parameter name, because both parameters
        /// this page edits arrive as constructor arguments.
        /// </summary>
        public ImportFromGpxOptionsPageViewModel(IXtTool tool,
            XtBaseToolVM toolVM,
            XtCoordinateSystemParameter spatialReferenceParameter,
            XtCollectionParameter timeZoneInfoParameter) : base(tool, toolVM, string.Empty)
        {
            _title = Resources.OptionsPageTitle;

            _spatialReferenceParameter = spatialReferenceParameter;

            // This reads the field assigned on the line above, so that assignment has to come
            // first.
            OutputSpatialReferenceControlVM = new XtSpatialReferenceControlVM(_tool, _toolVM, _spatialReferenceParameter);

            _timeZoneInfoParameter = timeZoneInfoParameter;

            // Construct VMs
            var valuesVM = new XtCollectionItemSelectorVM(tool, toolVM, _timeZoneInfoParameter);

            // Add to controls
            ItemsViewModel = new XtCollectionValuesButtonVM(valuesVM, false);
        }

        #endregion Constructor

        #region Properties

        public XtSpatialReferenceControlVM OutputSpatialReferenceControlVM { get; }

        public XtCollectionValuesButtonVM ItemsViewModel { get; }

        #endregion Properties

        #region Override

        public override bool Complete
        {
            get
            {
                if (!base.Complete)
                    return false;

                // A disabled spatial reference parameter never blocks completion. For example, if
                // the base is complete and the parameter is disabled, the result is true whatever
                // state the control is in.
                return ((!_spatialReferenceParameter.Enabled) || OutputSpatialReferenceControlVM.Complete);         
            }
        }

        public override string Error
        {
            get
            {
                string separator = Environment.NewLine;
                // A disabled parameter contributes null, which the whitespace filter drops along
                // with a blank base error. When both messages are blank the join yields an empty
                // string.
                return string.Join(separator, new[]
                {
                    base.Error,
                    _spatialReferenceParameter.Enabled ? OutputSpatialReferenceControlVM.Error : null,
                }.Where(e => !string.IsNullOrWhiteSpace(e))).Trim();
            }
        }

        protected override System.Windows.Controls.UserControl ConstructView()
        {
            return new XtImportFromGpxOptionsPage { DataContext = this };
        }

        protected override void Dispose(bool disposing)
        {
            // The child view models are released only on an explicit dispose and only once, but
            // base.Dispose is called on every path.
            if (!IsDisposed && disposing)
            {
                if (OutputSpatialReferenceControlVM != null)
                    OutputSpatialReferenceControlVM.Dispose();

                if (ItemsViewModel != null)
                    ItemsViewModel.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Override
    }
}
