/*
 * Builds the wizard view model for creating a grid from contour features: input features, output
 * grid, extra numeric fields, grid definition and an optional mask. After the pages are built, the
 * first page is selected and tool.UpdateParameters fills in the parameters. When the input
 * features or the mask change, either through their text value or the use-selected-objects flag,
 * the output grid is marked unaltered, the parameters are updated again and the grid definition
 * page recomputes its raster extent.
 */
#region

using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Service;
using SoldeVik.IxdaVan.UI.Controller;
using SoldeVik.IxdaVan.UI.Model;
using System.Diagnostics.CodeAnalysis;

#endregion

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    [SuppressMessage("ReSharper", "RedundantArgumentNameForLiteralExpression")]
    [SuppressMessage("ReSharper", "RedundantArgumentName")]
    public class XtCreateGridFromContoursVM : XtBaseToolVM
    {
        /// <summary>
        /// This cast throws if the "mask" entry is not an XtFeatureLayerParameter.
        /// </summary>
        public XtFeatureLayerParameter Mask => (XtFeatureLayerParameter)Parameters["mask"];
        /// <summary>
        /// Kept so parameter changes can ask this page to recompute the raster extent.
        /// </summary>
        private XtGridFromContoursGridDefinitionPageVM _gridDefinitionPageVM;

        #region Constructors and Destructors

        public XtCreateGridFromContoursVM(IXtTool tool, IXtDocument document) : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "in_features"));
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "out_grid") { ToolNameToGenerateDefaultPath = "CreateGridFromContours" });
            // The false argument turns off multiselect for the extra fields.
            _pageVMList.Add(new XtFilteredFieldsPageVM(tool, this, "extra_fields", false));
            _gridDefinitionPageVM = new XtGridFromContoursGridDefinitionPageVM(tool, this);
            _pageVMList.Add(_gridDefinitionPageVM);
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
            // Only the text value or the selection flag of the input counts. Other property
            // changes on in_features are ignored here.
            if (parameter.Name == "in_features" && (parameterPropertyName == ParameterPropertyNames.Parameter.ValueAsText ||
                                                    parameterPropertyName == ParameterPropertyNames.DataSource.UseSelectedObjects))
            {
                // The Altered flag is cleared first so the following UpdateParameters does not
                // treat out_grid as set by the user. The extent is then recomputed from the
                // updated parameters.
                Parameters["out_grid"].GpParameter.Altered = false;
                _tool.UpdateParameters(Parameters);
                _gridDefinitionPageVM.UpdateRasterExtent();
            }
            // The mask branch runs the same three steps in the same order as the input branch.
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
