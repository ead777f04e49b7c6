/*
 * Builds the sliver-elimination dialog from five pages in a fixed order: input features, output
 * feature class, selection criteria, modification type and fields. It starts on the first page and
 * then asks the tool to refresh the shared parameters.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtEliminateSliversVM : XtBaseToolVM
    {
        public XtEliminateSliversVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, ToolParameterNames.InputFeatures));
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, ToolParameterNames.OutputFeatureClass));
            _pageVMList.Add(new XtEliminateSliversSelectionCriteriaPageVM(tool, this));
            // The generic page offers the values of SliverModificationType as the choices for the
            // ModificationType parameter.
            _pageVMList.Add(new XtEnumValuePageVM<SliverModificationType>(tool, this, ToolParameterNames.ModificationType));
            _pageVMList.Add(new XtEliminateSliversFieldsPageVM(tool, this));

            CurrentPage = _pageVMList.FirstOrDefault();
            tool.UpdateParameters(Parameters, null);
        }
    }
}
