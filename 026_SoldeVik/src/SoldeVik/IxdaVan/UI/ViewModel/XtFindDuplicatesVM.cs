/*
 * Sets up seven pages for a tool that finds duplicate records: input features, an input table with
 * a generated default path, fields to compare, sort and field properties, general and geometry
 * options, and an output record ID field. The first page is made current, then the parameters go
 * to the tool.
 */
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Core;
using System.Linq;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public class XtFindDuplicatesVM : XtBaseToolVM
	{
		public XtFindDuplicatesVM(IXtTool tool, IXtDocument document) : base(tool, document)
		{
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "inputfeatures", false));
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "inputtable", false) { ToolNameToGenerateDefaultPath = "FindDuplicates" });
			// Filter watermark and tooltip text come from UI resources specific to this tool.
			_pageVMList.Add(new XtFieldsPageVM(tool, this, "matchfield", true) { TextFilterWatermark = Resources.XtFindDuplicates_FieldsToCompare_Filter_Watermark, TextFilterDescription = Resources.XtFindDuplicates_FieldsToCompare_Filter_Tooltip});
			_pageVMList.Add(new XtSortFeaturesFieldsPageVM(tool, this, "output_fc_field_properties"));
			_pageVMList.Add(new XtFindDuplicatesOptionsPageVM(tool, this));
			_pageVMList.Add(new XtFindDuplicatesGeometryOptionsPageVM(tool, this));
			// The tool must be an XtFindDuplicatesTool, or the cast throws; its IdField name seeds
			// the ID field page.
			_pageVMList.Add(new XtIdFieldPageVM(tool, this, "output_record_id", ((XtFindDuplicatesTool)tool).IdField.FieldName));
			CurrentPage = _pageVMList.FirstOrDefault();
			tool.UpdateParameters(Parameters);
		}
	}
}
