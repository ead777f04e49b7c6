/*
 * Builds a two-page window that selects a data source and then fields; both pages are added in
 * order, the first becomes current, and the tool fills Parameters. SelectedFields reads the field
 * page's parameter under the same key.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
  public sealed class XtImportFieldsVM : XtToolSimpleWindowVM
  {
    public XtImportFieldsVM(IXtTool tool, IXtDocument document)
      : base(tool, document)
    {
      _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, XTSchemaXmlReader.BuildKey("Data", "Source"), false, null) { ShowNoRecordsWarning = false, ShowSelectedObjectsOption = false});
      _pageVMList.Add(new XtFieldsPageVM(tool, this, XTSchemaXmlReader.BuildKey("Field", "Selector"), true));

      CurrentPage = _pageVMList.FirstOrDefault();
      tool.UpdateParameters(Parameters, null);
    }

    public IEnumerable<IXtField> SelectedFields
    {
      get
      {
        // The explicit cast throws if the stored parameter does not implement IXtFieldsParameter.
        return ((IXtFieldsParameter)Parameters[XTSchemaXmlReader.BuildKey("Field", "Selector")]).SelectedFields;
      }
    }
  }
}
