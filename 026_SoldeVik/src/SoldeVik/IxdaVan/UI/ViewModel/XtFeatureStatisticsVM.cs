/*
 * Sets up three pages (input data source, output, statistic choices) for a statistics tool.
 * Whenever the text value of the input features or of the statistics fields changes, the
 * statistic-choices page's selector is revalidated.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	sealed public class XtFeatureStatisticsVM : XtBaseToolVM
	{
		public XtFeatureStatisticsVM(IXtTool tool, IXtDocument document) : base(tool, document)
		{
			// Also tracking statistics_fields lets this page react when the field selection
			// changes.
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "inputfeatures", false) { ParameterNamesToTrack = new[] { "statistics_fields" } });
			_pageVMList.Add(new XtFeatureStatisticsOutputPageVM(tool, this));
			_pageVMList.Add(new XtParametersPageVM<FeatureStatistics>(tool, this, "statistics_choices"));
			CurrentPage = _pageVMList.FirstOrDefault();
			tool.UpdateParameters(Parameters);
		}

		protected override void OnParameterPropertyChanged(IXtParameter parameter, string parameterPropertyName)
		{
			base.OnParameterPropertyChanged(parameter, parameterPropertyName);
			// Other properties of these two parameters, and changes to any other parameter, are
			// handled only by the base class.
			if ((parameter.Name == "inputfeatures" || parameter.Name == "statistics_fields") && parameterPropertyName == ParameterPropertyNames.Parameter.ValueAsText)
			{
				// Found by type rather than held in a field; the null check skips revalidation if
				// no such page is present.
				var parametersForStat = _pageVMList.OfType<XtParametersPageVM<FeatureStatistics>>().FirstOrDefault();
				if (parametersForStat != null)
				{
					parametersForStat.ParametersSelectorVM.Revalidate();
				}
			}
		}
	}
}
