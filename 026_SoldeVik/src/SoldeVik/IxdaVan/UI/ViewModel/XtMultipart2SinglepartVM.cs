/*
 * Sets up the wizard pages for the multipart-to-singlepart tool in the order shown: two data
 * source selector pages, a SplitMultipartMethod choice and an ID field page. The tool then
 * receives the base class's Parameters.
 */
using System.Linq;

using IxdaVan;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.UI;
using SoldeVik.IxdaVan.UI.PageVM;
using SoldeVik.IxdaVan.Tools;


namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtMultipart2SinglepartVM : XtBaseToolVM
    {
        public XtMultipart2SinglepartVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, StringLookup.Decrypt("", 58925), false));

            // Only this second selector is given a ToolNameToGenerateDefaultPath value.
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, StringLookup.Decrypt("", 58315), false) { ToolNameToGenerateDefaultPath = StringLookup.Decrypt("", 61033) });
            _pageVMList.Add(new XtEnumValuePageVM<SplitMultipartMethod>(tool, this, StringLookup.Decrypt("", 62355)));
            // The cast requires the tool to be an XtMultipart2SinglepartTool, and any other
            // IXtTool throws InvalidCastException here. The page is seeded with the tool's current
            // IdField name.
            _pageVMList.Add(new XtIdFieldPageVM(tool, this, StringLookup.Decrypt("", 62863), ((XtMultipart2SinglepartTool)tool).IdField.FieldName));

            CurrentPage = _pageVMList.FirstOrDefault();

            tool.UpdateParameters(Parameters);
        }
    }
}
