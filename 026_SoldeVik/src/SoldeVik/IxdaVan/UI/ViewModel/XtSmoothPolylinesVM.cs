/*
 * Sets up a polyline smoothing wizard with five pages: input and output sources, a smoothing
 * algorithm, a choice of topological error handling and an ID field. It then opens the first page
 * and passes the parameters to the tool.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public sealed class XtSmoothPolylinesVM : XtBaseToolVM
	{
		public XtSmoothPolylinesVM(IXtTool tool, IXtDocument document) : base(tool, document)
		{
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, StringLookup.Decrypt("", 58925)));
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, StringLookup.Decrypt("", 58315)));
			_pageVMList.Add(new XtSmoothAlgorithmPageVM(tool, this));
			_pageVMList.Add(new XtEnumValuePageVM<HandlingTopologicalErrors>(tool, this, StringLookup.Decrypt("", 63673)));
			// The default ID field name comes from the tool, so the tool must be an
			// XtSmoothPolylinesTool or the cast throws.
			_pageVMList.Add(new XtIdFieldPageVM(tool, this, StringLookup.Decrypt("", 62863), ((XtSmoothPolylinesTool)tool).IdField.FieldName));

			CurrentPage = _pageVMList.FirstOrDefault();
			tool.UpdateParameters(Parameters);
		}
	}
}
