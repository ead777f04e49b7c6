/*
 * Sets up pages for an overlay tool: input and overlay data sources, each followed by its field
 * page, then an identity data source, identity fields and a tolerance distance. The first page is
 * made current, then the parameters are passed to the tool.
 */
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.Properties;
using System.Linq;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	sealed public class XtIdentityVM : XtBaseToolVM
	{
		public XtIdentityVM(IXtTool tool, IXtDocument document) : base(tool, document)
		{
			// Tracks overlayfeatures, and the overlay page tracks inputfeatures in turn, so a
			// change to either data source is seen by both pages.
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "inputfeatures", false) { ParameterNamesToTrack = new[] { "overlayfeatures" } });
			_pageVMList.Add(new XtFieldsPageVM(tool, this, "join_fields", true) { TextFilterWatermark = Resources.XtIdentity_InputFields_TextFilterWatermark, TextFilterDescription = Resources.XtIdentity_InputFields_TextFilterDescription });
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "overlayfeatures", false) { ParameterNamesToTrack = new[] { "inputfeatures" } });
			_pageVMList.Add(new XtFieldsPageVM(tool, this, "fid_overlayfeatures", true) { TextFilterWatermark = Resources.XtIdentity_OverlayFields_TextFilterWatermark, TextFilterDescription = Resources.XtIdentity_OverlayFields_TextFilterDescription });
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "identityfeatures", false));
			_pageVMList.Add(new XtIdentityFieldsPageVM(tool, this));
			// The distance page is shown without its label.
			_pageVMList.Add(new XtDistancePageVM(tool, this, "v_cluster_tolerance") { ShowLabel = false });
			CurrentPage = _pageVMList.FirstOrDefault();
			tool.UpdateParameters(Parameters);
		}
	}
}
