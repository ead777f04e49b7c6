/*
 * Builds the wizard view model for creating a grid from point features. Its pages are input
 * features, output grid, extra numeric fields, grid definition, a regression method page for
 * "order" and "radius", and an optional mask. The first page is selected, and the parameters are
 * updated once at construction. When the input features or the mask change their value text or
 * use-selected-objects flag, the output grid's Altered flag is cleared, the parameters are updated
 * and the grid definition page recomputes the raster extent.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Service;
using SoldeVik.IxdaVan.UI.Controller;
using SoldeVik.IxdaVan.UI.Model;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtCreateGridFromPointsVM : XtBaseToolVM
    {
        #region Constructors and Destructors
        /// <summary>
        /// This cast throws if the "mask" parameter is of another type.
        /// </summary>
        public XtFeatureLayerParameter Mask => (XtFeatureLayerParameter)Parameters["mask"];
        private XtGridFromPointsGridDefinitionPageVM _gridDefinitionPageVM;
        public XtCreateGridFromPointsVM(IXtTool tool, IXtDocument document) : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "in_features"));
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "out_grid") { ToolNameToGenerateDefaultPath = "CreateGridFromPoints" });
            // The extra fields are limited to numeric types, with single selection.
            _pageVMList.Add(new XtFilteredFieldsPageVM(tool, this, "extra_fields", false) );
            _gridDefinitionPageVM = new XtGridFromPointsGridDefinitionPageVM(tool, this);
            _pageVMList.Add(_gridDefinitionPageVM);
            // One page edits both the "order" and "radius" parameters.
            _pageVMList.Add(new XtGridFromPointsRegressionMethodPageVM(tool, this, "order", "radius"));
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "mask"));

            // Select the first page
            CurrentPage = _pageVMList.FirstOrDefault();

            // Init the parameters
            tool.UpdateParameters(Parameters);
        }
        #endregion

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string parameterPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, parameterPropertyName);
            // Any other parameter or property falls through to the base handling only.
            if (parameter.Name == "in_features" && (parameterPropertyName == ParameterPropertyNames.Parameter.ValueAsText ||
                                                    parameterPropertyName == ParameterPropertyNames.DataSource.UseSelectedObjects))
            {
                // Clearing Altered before UpdateParameters means the update does not treat
                // out_grid as user-set. UpdateRasterExtent then reads the updated parameters.
                Parameters["out_grid"].GpParameter.Altered = false;
                _tool.UpdateParameters(Parameters);
                _gridDefinitionPageVM.UpdateRasterExtent();
            }
            // The mask gets the same reset, update and extent steps as the input features.
            if (parameter.Name == "mask" && (parameterPropertyName == ParameterPropertyNames.Parameter.ValueAsText ||
                                             parameterPropertyName == ParameterPropertyNames.DataSource.UseSelectedObjects))
            {
                Parameters["out_grid"].GpParameter.Altered = false;
                _tool.UpdateParameters(Parameters);
                _gridDefinitionPageVM.UpdateRasterExtent();
            }
        }
    }
}
