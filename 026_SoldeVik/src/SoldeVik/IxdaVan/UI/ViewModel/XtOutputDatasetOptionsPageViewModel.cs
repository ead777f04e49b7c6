/*
 * Page view model for output dataset options: an alias, a configuration keyword and, when the tool
 * has one, a spatial reference. The constructor builds one control view model per parameter, each
 * found by fixed name in the tool view model's parameter collection. It picks the page title by
 * whether the spatial reference parameter exists. Completeness adds a check on each present,
 * required parameter for emptiness to the base result. Error and Warning gather the non-blank
 * texts of the existing children, one per line, in the order alias, spatial reference,
 * configuration keyword, and all children are disposed with the page.
 */
using System.Windows.Controls;

using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel.Analysis;
using SoldeVik.IxdaVan.UI.ViewModel.Geoprocessing;
using System.Text;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtOutputDatasetOptionsPageViewModel : XtBaseParamPageVM
    {
        private readonly XtStringControlVM _aliasControlVM;
        private readonly XtSpatialReferenceControlVM _spatialReferenceControlVM;
        private readonly XtStringControlVM _configurationKeywordControlVM;

        /// <summary>
        /// The 'as' cast yields null instead of throwing when the parameter has another type.
        /// </summary>
        private XtStringValueParameter AliasParam
        {
            get { return _toolVM.Parameters[Parameters.OutputTableAlias] as XtStringValueParameter; }
        }

        private IXtStringValueParameter ConfigurationKeywordParam
        {
            get { return _toolVM.Parameters[Parameters.ConfigurationKeyword] as IXtStringValueParameter; }
        }

        /// <summary>
        /// Contains is checked first, so a tool without this parameter gives null, which leaves the
        /// spatial reference child unset and keeps the table title.
        /// </summary>
        private XtCoordinateSystemParameter SpatialReferenceParam
        {
            get
            {
                return _toolVM.Parameters.Contains(Parameters.SpatialReferenceParameter) ?
                    _toolVM.Parameters[Parameters.SpatialReferenceParameter] as XtCoordinateSystemParameter :
                    null;
            }
        }

        /// <summary>
        /// An empty primary parameter name is passed because the page works on the three parameters
        /// looked up below, not on a single one.
        /// </summary>
        public XtOutputDatasetOptionsPageViewModel(IXtTool tool, XtBaseToolVM toolVM)
            : base(tool, toolVM, "")
        {
            // The table title is the default and is replaced only when a spatial reference
            // parameter is present.
            _title = Resources.ModifyTableOutputTableOptionsPage_DisplayName;

            _aliasControlVM = new XtStringControlVM(tool, toolVM, AliasParam) { SelectAllOnFocus = true, ShowClearTextButton = true };

            _configurationKeywordControlVM = new XtStringControlVM(tool, toolVM, ConfigurationKeywordParam) { ShowClearTextButton = true, SelectAllOnFocus = true };

            if (SpatialReferenceParam != null)
            {
                _title = Resources.ModifyTableOutputDatasetOptionsPage_DisplayName;

                // Created only here, so SpatialReferenceVM stays null for tools without the
                // parameter and its readers must allow for that.
                _spatialReferenceControlVM = new XtSpatialReferenceControlVM(tool, toolVM, SpatialReferenceParam) { QuickLinksLabel = Resources.XtSpatialReferenceControl_QuickLinks_Redefine_Label };
            }
        }
        public XtStringControlVM AliasVM
        {
            get { return _aliasControlVM; }
        }

        public XtSpatialReferenceControlVM SpatialReferenceVM
        {
            get { return _spatialReferenceControlVM; }
        }

        public XtStringControlVM ConfigurationKeywordVM
        {
            get { return _configurationKeywordControlVM; }
        }

        public override bool Complete
        {
            get
            {
                // Each check below fails the page only when its parameter exists, is required and
                // is empty; for example, an empty required alias makes the page incomplete even
                // when the keyword is filled.
                if (base.Complete == false) { return false; }

                var aliasParam = this.AliasParam;
                if (aliasParam != null && aliasParam.ParamType == XtParameterType.Required && aliasParam.IsEmpty == true) { return false; }

                var spatialReferenceParam = this.SpatialReferenceParam;
                if (spatialReferenceParam != null && spatialReferenceParam.ParamType == XtParameterType.Required && spatialReferenceParam.IsEmpty == true) { return false; }

                var configurationKeywordParam = this.ConfigurationKeywordParam;
                if (configurationKeywordParam != null && configurationKeywordParam.ParamType == XtParameterType.Required && configurationKeywordParam.IsEmpty == true) { return false; }

                return true;
            }
        }

        public override string Error
        {
            get
            {
                string configurationKeywordParamError = null;

                // Unlike Complete, no base text is included, so the result is empty when no child
                // reports an error.
                var sb = new StringBuilder();

                if (_aliasControlVM != null)
                {
                    string s = _aliasControlVM.Error;
                    if (!string.IsNullOrWhiteSpace(s))
                    {
                        sb.AppendLine(s);
                    }
                }
                if (_spatialReferenceControlVM != null)
                {
                    string s = _spatialReferenceControlVM.Error;
                    if (!string.IsNullOrWhiteSpace(s))
                    {
                        sb.AppendLine(s);
                    }
                }
                if (_configurationKeywordControlVM != null)
                {
                    configurationKeywordParamError = _configurationKeywordControlVM.Error;
                }

                if (!string.IsNullOrWhiteSpace(configurationKeywordParamError))
                {
                    sb.AppendLine(configurationKeywordParamError);
                }

                return sb.ToString();
            }
        }

        public override string Warning
        {
            get
            {
                string configurationKeywordParamWarning = null;

                // Gathered like Error but from warnings; each message ends with a line break, so
                // two warnings give two lines.
                var sb = new StringBuilder();

                if (_aliasControlVM != null)
                {
                    string s = _aliasControlVM.Warning;
                    if (!string.IsNullOrWhiteSpace(s))
                    {
                        sb.AppendLine(s);
                    }
                }
                if (_spatialReferenceControlVM != null)
                {
                    string s = _spatialReferenceControlVM.Warning;
                    if (!string.IsNullOrWhiteSpace(s))
                    {
                        sb.AppendLine(s);
                    }
                }
                if (_configurationKeywordControlVM != null)
                {
                    configurationKeywordParamWarning = _configurationKeywordControlVM.Warning;
                }

                if (!string.IsNullOrWhiteSpace(configurationKeywordParamWarning))
                {
                    sb.AppendLine(configurationKeywordParamWarning);
                }

                return sb.ToString();
            }
        }

        protected override UserControl ConstructView()
        {
            // No DataContext is set on the view in this method.
            return new XtOutputDatasetOptionsPage();
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    // The null checks matter for the spatial reference child, which exists only
                    // when its parameter does.
                    if (_aliasControlVM != null) { _aliasControlVM.Dispose(); }
                    if (_spatialReferenceControlVM != null) { _spatialReferenceControlVM.Dispose(); }
                    if (_configurationKeywordControlVM != null) { _configurationKeywordControlVM.Dispose(); }
                }
            }

            base.Dispose(disposing);
        }
    }
}
