/*
 * Sets up pages for a tool that reduces input features to centroid points, with pages for the
 * input, output, ID fields, copied fields and centroid location. When the input features' text
 * value changes, the input layer's field list is copied into both field-based parameters, so their
 * pages offer the fields of the newly chosen layer.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	sealed public class XtFeatures2CentroidsVM : XtBaseToolVM
	{
		public XtFeatures2CentroidsVM(IXtTool tool, IXtDocument document) : base(tool, document)
		{
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "inputfeatures", false));
			_pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "outputfeatureclass", false) { ToolNameToGenerateDefaultPath = "Features2Centroids" });
			_pageVMList.Add(new XtFieldsPageVM(tool, this, "featureIdFields", true));
			// Hides all four type filter buttons, so this field list cannot be filtered by field
			// type.
			_pageVMList.Add(new XtFieldsPageVM(tool, this, "Fields", false) { ShowDateFilterButton = false, ShowNumericFilterButton = false, ShowOtherFilterButton = false, ShowTextFilterButton = false });
			_pageVMList.Add(new XtEnumValuePageVM<CentroidLocation>(tool, this, "locationoption") { ShowItemsToolTip = false });
			CurrentPage = _pageVMList.FirstOrDefault();
			tool.UpdateParameters(Parameters);
		}

		protected override void OnParameterPropertyChanged(IXtParameter parameter, string parameterPropertyName)
		{
			base.OnParameterPropertyChanged(parameter, parameterPropertyName);
			// Ordinal comparison, so the names must match exactly, including case.
			if (string.CompareOrdinal(parameter.Name, "inputfeatures") == 0 &&
				string.CompareOrdinal(parameterPropertyName, ParameterPropertyNames.Parameter.ValueAsText) == 0)
			{
				// The cast requires the inputfeatures parameter to be an XtFeatureLayerParameter;
				// any other type throws InvalidCastException.
				var fields = ((XtFeatureLayerParameter) parameter).Fields;
				// Each parameter gets its own new list from ToList; when the layer reports null
				// fields, both parameters are set to null rather than to an empty list.
				Parameters.Get<IXtFieldsBasedParameter>("featureIdFields").Fields = fields != null ? fields.ToList() : null;
				((XtFieldsBasedParameter<SoldeVikGPFieldParameter>) Parameters.Get<XtFieldParameter>("Fields")).Fields = fields != null ? fields.ToList() : null;
			}
		}
	}
}
