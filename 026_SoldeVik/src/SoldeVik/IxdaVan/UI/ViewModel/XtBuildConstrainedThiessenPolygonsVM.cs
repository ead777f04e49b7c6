/*
 * Builds a four-page view model for constrained Thiessen polygons: input features, output
 * features, boundary features and an ID field, with the input page shown first. The output page
 * names a key for generating its default path, and the ID page starts from the tool's IdField
 * name. The three overrides only call the base class, so saving, loading and change handling
 * behave exactly as in XtBaseToolVM.
 */
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using System.Linq;
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtBuildConstrainedThiessenPolygonsVM : XtBaseToolVM
    {
        private XtDataSourceSelectorPageVM _inFeatures;
        private XtDataSourceSelectorPageVM _boundaryFeatures;

        public XtBuildConstrainedThiessenPolygonsVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            _inFeatures = new XtDataSourceSelectorPageVM(tool, this, "in_features");
            _pageVMList.Add(_inFeatures);
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "out_features") { ToolNameToGenerateDefaultPath = "XTBuildConstrainedThiessenPolygonsTool_out_features" });
            _boundaryFeatures = new XtDataSourceSelectorPageVM(tool, this, "boundary_features");
            _pageVMList.Add(_boundaryFeatures);
            _pageVMList.Add(new XtIdFieldPageVM(tool, this, "id_field", ((XtBuildConstrainedThiessenPolygonsTool)tool).IdField.FieldName));
            CurrentPage = _pageVMList.FirstOrDefault();
            tool.UpdateParameters(Parameters);
        }
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string parameterPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, parameterPropertyName);
        }

        protected override void SaveUIValues()
        {
            base.SaveUIValues();
        }

        protected override void LoadUIValues()
        {
            base.LoadUIValues();
        }
    }
}
