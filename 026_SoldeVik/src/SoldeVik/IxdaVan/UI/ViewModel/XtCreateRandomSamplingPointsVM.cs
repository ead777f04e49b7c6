/*
 * Builds the ordered wizard pages for a tool that generates random points, binding each page to a
 * named tool parameter and making the first page current before the parameter set is handed to the
 * tool. Three pages are kept in fields so they can be configured or notified after construction,
 * and SelectedTOCLayerUpdate forwards layer-selection changes to the two of them that take part in
 * it.
 */
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using System.Linq;
using SoldeVik.IxdaVan.Core.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	sealed public class XtCreateRandomSamplingPointsVM : XtBaseToolVM
	{
		/// <summary>
		/// Kept as a field so its DataContext can be adjusted after the page is created.
		/// </summary>
		private readonly XtDataSourceSelectorXPageVM _constrainingFeaturesPage;
		/// <summary>
		/// Kept alongside the minimum-distance page so SelectedTOCLayerUpdate can reach both
		/// without searching the page list.
		/// </summary>
		private readonly XtRandomPointsNumberPageVM _pointsNumberPage;
		private readonly XtRandomPointsMinDistancePageVM _minDistancePage;

		public XtCreateRandomSamplingPointsVM(IXtTool tool, IXtDocument document) : base(tool, document)
		{
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "templatefeatureclass", false) { ToolNameToGenerateDefaultPath = "CreateRandomSamplingPoints" });
			// These two pages are created early but added later; page order follows the order of
			// the Add calls, not creation order.
			_pointsNumberPage = new XtRandomPointsNumberPageVM(tool, this);
			_minDistancePage = new XtRandomPointsMinDistancePageVM(tool, this);
			_pageVMList.Add(new XtRandomInputTypePageVM(tool, this, "populationfield"));
			_pageVMList.Add(new XtRandomizationTypePageVM(tool, this, "randomizetype"));
			_pageVMList.Add(_pointsNumberPage);
			_pageVMList.Add(_minDistancePage);
			_constrainingFeaturesPage = new XtDataSourceSelectorXPageVM(tool, this, "constrainingfc");
			_pageVMList.Add(_constrainingFeaturesPage);
			// Stops this page from taking its value from the layers selected in the table of
			// contents.
			_constrainingFeaturesPage.DataContext.UseSelectedTocLayers = false;
			_constrainingFeaturesPage.DataContext.QuickLinksLabel = Resources.CreateRandomSamplingPoints_excluding_features_Label;
			CurrentPage = _pageVMList.FirstOrDefault();
			// Runs after every page is added, so the tool receives the parameter set the pages
			// were built against.
			tool.UpdateParameters(Parameters);
		}

		/// <summary>
		/// Only the points-number and minimum-distance pages are notified; other pages do not react
		/// to a change in the selected layers.
		/// </summary>
		public void SelectedTOCLayerUpdate()
		{
			_pointsNumberPage.SelectedTOCLayerUpdate();
			_minDistancePage.SelectedTOCLayerUpdate();
		}
	}
}
