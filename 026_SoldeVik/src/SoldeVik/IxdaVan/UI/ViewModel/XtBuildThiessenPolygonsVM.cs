/*
 * Builds the wizard view model for the Thiessen polygon tool from four pages: input features,
 * output features, extent and ID field. The constructor selects the first page and runs
 * tool.UpdateParameters once so every page starts from the tool's computed parameter state. When
 * the extent value changes, the input features parameter is validated again and its page
 * refreshed. The UseExtent flag lives on both the extent page and the tool, so it is copied to the
 * tool on save and back to the page on load.
 */
#region

using System.Diagnostics.CodeAnalysis;
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Service;
using SoldeVik.IxdaVan.UI.Controller;
using SoldeVik.IxdaVan.UI.Model;

#endregion

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    [SuppressMessage("ReSharper", "RedundantArgumentNameForLiteralExpression")]
    [SuppressMessage("ReSharper", "RedundantArgumentName")]
    public class XtBuildThiessenPolygonsVM : XtBaseToolVM
    {
        #region Constructors and Destructors

        /// <summary>
        /// The order of adds sets the page order. The tool must be an XtBuildThiessenPolygonsTool,
        /// or the casts below throw InvalidCastException.
        /// </summary>
        public XtBuildThiessenPolygonsVM(IXtTool tool, IXtDocument document) : base(tool, document)
        {
            _inFeatures = new XtDataSourceSelectorPageVM(tool, this, "in_features");
            _pageVMList.Add(_inFeatures);
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "out_features") { ToolNameToGenerateDefaultPath = "ConvertGridType" });
            // The extent page starts with the UseExtent flag stored on the tool.
            _extentVM = new XtExtentPageVM(tool, this, "extent") { UseExtent = ((XtBuildThiessenPolygonsTool) tool).UseExtent };
            _pageVMList.Add(_extentVM);
            // The ID field page is seeded with the tool's current IdField name.
            _pageVMList.Add(new XtIdFieldPageVM(tool, this, "id_field", ((XtBuildThiessenPolygonsTool) tool).IdField.FieldName));

            // Select the first page
            CurrentPage = _pageVMList.FirstOrDefault();

            // Init the parameters
            tool.UpdateParameters(Parameters);
        }

        #endregion

        /// <summary>
        /// Kept so the input page can be refreshed after an extent change.
        /// </summary>
        private XtDataSourceSelectorPageVM _inFeatures;
        private XtExtentPageVM _extentVM;

        #region Methods

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string parameterPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, parameterPropertyName);

            // Only a new extent Value triggers this. Other extent properties and other parameters
            // are left to the base handler.
            if(parameter.Name == "extent" && parameterPropertyName == "Value")
            {
                // Validation runs before Refresh, so the input page shows the result for the new
                // extent.
                _tool.ValidateParameter(Parameters["in_features"], Parameters);
                _inFeatures.Refresh();
            }
        }

        protected override void SaveUIValues()
        {
            // The base saves first, then the flag the base does not handle is copied to the tool.
            base.SaveUIValues();
            ((XtBuildThiessenPolygonsTool) _tool).UseExtent = _extentVM.UseExtent;
        }

        protected override void LoadUIValues()
        {
            base.LoadUIValues();
            // This mirrors SaveUIValues by restoring the page's flag from the tool after the base
            // load.
            _extentVM.UseExtent = ((XtBuildThiessenPolygonsTool)_tool).UseExtent;
        }
        #endregion
    }
}
