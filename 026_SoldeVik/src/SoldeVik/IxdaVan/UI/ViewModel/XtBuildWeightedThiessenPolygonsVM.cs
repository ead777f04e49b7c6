/*
 * Builds the weighted Thiessen polygon view model with pages for input and output features, an
 * additional extent, weight fields without filter buttons, a maximum distance without slider or
 * label, and an ID field. It keeps the extent page's UseExtent flag in step with the tool on save
 * and load. It also revalidates the input whenever that flag changes.
 */
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using System.Linq;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Core.Display;
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtBuildWeightedThiessenPolygonsVM : XtBaseToolVM
    {
        private XtDataSourceSelectorPageVM _inFeatures;
        private XtExtentPageVM _extentVM;

        public XtBuildWeightedThiessenPolygonsVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            _inFeatures = new XtDataSourceSelectorPageVM(tool, this, "in_features");
            _pageVMList.Add(_inFeatures);
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "out_features") { ToolNameToGenerateDefaultPath = "XTBuildWeightedThiessenPolygonsTool_out_features" });
            // UseExtent on the extent page starts from the tool's stored value. The page is kept
            // in _extentVM for the save, load and change handlers.
            _pageVMList.Add(_extentVM = new XtExtentPageVM(tool, this, "additional_extent") { UseExtent = ((XtBuildWeightedThiessenPolygonsTool)tool).UseExtent });
            _pageVMList.Add(new XtFieldsPageVM(tool, this, "weight_fields") { ShowNumericFilterButton = false, ShowTextFilterButton = false, ShowDateFilterButton = false, ShowOtherFilterButton = false });
            _pageVMList.Add(new XtDistancePageVM(tool, this, "max_distance") { ShowSlider = false, ShowLabel = false });
            _pageVMList.Add(new XtIdFieldPageVM(tool, this, "id_field", ((XtBuildWeightedThiessenPolygonsTool)tool).IdField.FieldName));
            CurrentPage = _pageVMList.FirstOrDefault();
            tool.UpdateParameters(Parameters);
        }

        /// <summary>
        /// Toggling UseExtent on additional_extent revalidates in_features against the full
        /// parameter set. It then refreshes the input page so that page reflects the new setting.
        /// Every other change goes only to the base handler.
        /// </summary>
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string parameterPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, parameterPropertyName);
            if (parameter.Name == "additional_extent" && parameterPropertyName == "UseExtent")
            {
                _tool.ValidateParameter(Parameters["in_features"], Parameters, null, false, false);
                _inFeatures.Refresh();
            }
        }

        /// <summary>
        /// The base save runs first and then the extent flag is written to the tool. LoadUIValues
        /// reads the flag back in the same order, base first.
        /// </summary>
        protected override void SaveUIValues()
        {
            base.SaveUIValues();
            ((XtBuildWeightedThiessenPolygonsTool)_tool).UseExtent = _extentVM.UseExtent;
        }

        protected override void LoadUIValues()
        {
            base.LoadUIValues();
            _extentVM.UseExtent = ((XtBuildWeightedThiessenPolygonsTool)_tool).UseExtent;
        }
    }
}
