/*
 * Builds the pages of the zonal statistics tool in order: an input raster selector, a zones
 * selector that also tracks parameter O, an output-type page and a statistics page. The
 * output-type page is given the statistics page's selector, so the statistics page is created
 * before it but added after it.
 */
using System.Linq;
using System.Windows;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtExtractRasterZonalStatisticsVM : XtBaseToolVM
    {
        public XtExtractRasterZonalStatisticsVM(IXtTool tool, IXtDocument document)
			: base(tool, document)
		{
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "IN_raster", false)
			                	{
			                		ChangedByStatisticsProperty = StatisticsPropertyType.InputRasterChangedBy
			                	});
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "ZONES", false) { ParameterNamesToTrack = new string[] { "O" } });

			XtParametersPageVM<StatisticsParameters> stats = new XtParametersPageVM<StatisticsParameters>(tool, this, "STATISTICS");
			_pageVMList.Add(new XtRasterStatisticsOutputTypePageVM(tool, this, stats.ParametersSelectorVM));
			_pageVMList.Add(stats);

		    CurrentPage = _pageVMList.FirstOrDefault();
			// Runs once every page exists, so the tool can derive its dependent parameters from
			// the full set.
			tool.UpdateParameters(Parameters, null);
        }
    }
}
