/*
 * Builds the page list for the export-domain tool window: a workspace and dataset selector
 * followed by three text pages. The configuration keyword text page is kept in a field. Whenever
 * the workspace parameter's value changes, that page's auto-complete suggestions are refilled with
 * the domain-type configuration keyword names of the selected workspace. They are cleared when no
 * workspace is selected.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtExportDomainToTableViewModel : XtToolSimpleWindowVM
    {
        /// <summary>
        /// Kept so that parameter change handling can reach the keyword page directly instead of
        /// searching the page list.
        /// </summary>
        private XtStringPageVM _configurationKeywordPageVM;

        /// <summary>
        /// Initializes a new instance of the <see cref="XtExportDomainToTableViewModel"/> class.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="document">The document.</param>
        public XtExportDomainToTableViewModel(IXtTool tool, IXtDocument document) : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "WorkspaceAndDataset_ParameterAlias"));
            _pageVMList.Add(new XtStringPageVM(tool, this, "Domain_ParameterAlias") { ShowClearTextButton = true, SelectAllOnFocus = true});
            _pageVMList.Add(new XtStringPageVM(tool, this, "DomainDescription_ParameterAlias") { ShowClearTextButton = true, SelectAllOnFocus = true});
            _pageVMList.Add(new XtStringPageVM(tool, this, "ConfigurationKeyword_ParameterAlias") { ShowClearTextButton = true, SelectAllOnFocus = true});
            // Depends on the keyword page being added last; reordering the Add calls would make
            // this cast throw or pick the wrong page.
            _configurationKeywordPageVM = (XtStringPageVM)_pageVMList.Last();
            CurrentPage = _pageVMList.FirstOrDefault();
            // Runs only after every page exists and CurrentPage points at the selector page.
            tool.UpdateParameters(Parameters);
        }

        /// <summary>
        /// Called when [parameter property changed].
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="parameterPropertyName">Name of the parameter property.</param>
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string parameterPropertyName)
        {
            // The base handling runs before the auto-complete list is refreshed.
            base.OnParameterPropertyChanged(parameter, parameterPropertyName);

            if (parameter.Name == "WorkspaceAndDataset_ParameterAlias")
            {
                // A null or empty property name counts as a general change, so the suggestions are
                // refreshed in that case too, as well as on a ValueAsText change.
                if (string.IsNullOrEmpty(parameterPropertyName) || parameterPropertyName == ParameterPropertyNames.Parameter.ValueAsText)
                {
                    if (_configurationKeywordPageVM != null)
                    {
                        // The cast assumes this parameter is an XtTableParameter; any other type
                        // throws InvalidCastException here.
                        IXtWorkspace workspace = ((XtTableParameter) parameter).Workspace;
                        if (workspace != null)
                        {
                            // Only keywords of the Domain type are kept. For example, a workspace
                            // with two Domain keywords and three of other types yields a new
                            // two-name list, which replaces the earlier suggestions.
                            _configurationKeywordPageVM.AutoCompleteList =
                                workspace.ConfigurationKeywords.Where(x => x.Type == XtWorkspaceConfiguartionKeywordType.Domain).Select(x => x.Name).ToList();
                        }
                        else
                            _configurationKeywordPageVM.AutoCompleteList = null;
                    }
                }
            }
        }
    }
}
