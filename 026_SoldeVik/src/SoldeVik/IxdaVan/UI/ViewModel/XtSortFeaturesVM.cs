/*
 * Sets up a feature sorting wizard with five pages: input and output sources, a sort-field
 * selector, a spatial sort order and an ID field. It then opens the first page and passes the
 * parameters to the tool. The class is not sealed, so subclasses can extend it.
 */
using System.Linq;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.SortFeatures;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public class XtSortFeaturesVM : XtBaseToolVM
	{
		public XtSortFeaturesVM(IXtTool tool, IXtDocument document) : base(tool, document)
		{
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, StringLookup.Decrypt("", 58780)));
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, StringLookup.Decrypt("", 62438)));
			_pageVMList.Add(new XtSortFeaturesFieldsPageVM(tool, this, StringLookup.Decrypt("", 63170)));
			// Tooltips on the enum items are switched off for this page.
			_pageVMList.Add(new XtEnumValuePageVM<SpatialSortOrder>(tool, this, StringLookup.Decrypt("", 59262))
			{
				ShowItemsToolTip = false
			});
			// The cast requires an XtSortFeaturesTool.
			_pageVMList.Add(new XtIdFieldPageVM(tool, this, StringLookup.Decrypt("", 62863), ((XtSortFeaturesTool)tool).IdField.FieldName));

			CurrentPage = _pageVMList.FirstOrDefault();
			tool.UpdateParameters(Parameters);
		}
	}
}
