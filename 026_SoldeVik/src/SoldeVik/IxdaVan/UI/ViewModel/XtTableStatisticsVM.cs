/*
 * Builds the view model of a table-statistics tool. The constructor fills the page list with two
 * data-source selector pages, a fields page, and two optional-parameter pages that pair the
 * statistics and property field sets. It then shows the first page and has the tool update the
 * parameters. A display-value change on either field set is passed on as a text-value change of
 * SourceLayer.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public class XtTableStatisticsVM : XtBaseToolVM
	{
		public XtTableStatisticsVM(IXtTool tool, IXtDocument document, IXtTocItem table = null)
			: base(tool, document)
		{
			// Only this first selector page receives the optional table; the second gets null.
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "SourceLayer", false, table));
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "SourceLayer", false, null));
			_pageVMList.Add(new XtFieldsPageVM(tool, this, global::IxdaVan.StringLookup.Decrypt("", 63170), true));
			_pageVMList.Add(new XtOptionalParametersPageVM<FieldStatistics, FieldProperties>(tool, this, "StatisticsFields", "PropertyFields"));
			_pageVMList.Add(new XtOptionalParametersPageVM<FieldProperties, FieldStatistics>(tool, this, "PropertyFields", "StatisticsFields"));

			CurrentPage = _pageVMList.FirstOrDefault();

			tool.UpdateParameters(Parameters);
		}

		protected override void OnParameterPropertyChanged(IXtParameter parameter, string parameterPropertyName)
		{
			base.OnParameterPropertyChanged(parameter, parameterPropertyName);

			if (parameterPropertyName == ParameterPropertyNames.Parameter.DisplayValue)
			{
				// Calls the base handler directly, so the forwarded SourceLayer notification does
				// not pass back through this override.
				if (parameter.Name == "StatisticsFields" || parameter.Name == "PropertyFields")
					base.OnParameterPropertyChanged(Parameters["SourceLayer"], ParameterPropertyNames.Parameter.ValueAsText);
			}
		}
	}
}
