/*
 * Builds the page list for the import-domain tool window according to the parameters the tool
 * exposes. The selector page and both field pages are always added. The domain type, configuration
 * keyword, description and update option pages are added only when a parameter with that exact
 * name exists, and always in this fixed order.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtImportDomainFromTableViewModel : XtToolSimpleWindowVM
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XtImportDomainFromTableViewModel"/> class.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="document">The document.</param>
        public XtImportDomainFromTableViewModel(IXtTool tool, IXtDocument document) : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "WorkspaceAndDataset_ParameterAlias"));
            // The base class's parameter list is read here, so it must already be filled by the
            // base constructor; duplicate names collapse into a single entry.
            HashSet<string> paramHash = new HashSet<string>(_params.Select(x => x.Name));
            if (paramHash.Contains("DomainType_ParameterAlias"))
                _pageVMList.Add(new XtEnumValuePageVM<XtDomainType>(tool, this, "DomainType_ParameterAlias") { ShowItemsToolTip = false });
            // Both field pages are added with no check against the parameter names.
            _pageVMList.Add(new XtFieldsPageVM(tool, this, "CodedValueFields_ParameterAlias"));
            _pageVMList.Add(new XtFieldsPageVM(tool, this, "DescriptionFields_ParameterAlias"));
            if (paramHash.Contains("ConfigurationKeyword_ParameterAlias"))
                _pageVMList.Add(new XtStringPageVM(tool, this, "ConfigurationKeyword_ParameterAlias") { ShowClearTextButton = true, SelectAllOnFocus = true});
            if (paramHash.Contains("DomainDescription_ParameterAlias"))
                _pageVMList.Add(new XtStringPageVM(tool, this, "DomainDescription_ParameterAlias") { ShowClearTextButton = true, SelectAllOnFocus = true});
            if (paramHash.Contains("DomainUpdateOption_ParameterAlias"))
                _pageVMList.Add(new XtEnumValuePageVM<XtDomainUpdateOption>(tool, this, "DomainUpdateOption_ParameterAlias"));
            CurrentPage = _pageVMList.FirstOrDefault();
            // Called once every page that applies has been added and the selector page has been
            // made current.
            tool.UpdateParameters(Parameters);
        }
    }
}
