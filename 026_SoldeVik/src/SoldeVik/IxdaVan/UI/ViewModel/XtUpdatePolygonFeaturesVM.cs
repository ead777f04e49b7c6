/*
 * Builds a four-page wizard for updating polygon features: source polygons, output polygons, join
 * features and a distance. It opens on the first page and then passes the parameters to the tool.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Object;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Windows;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtUpdatePolygonFeaturesVM : XtBaseToolVM
    {
        public XtUpdatePolygonFeaturesVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            // The Polygons and Join_Features pages each name the other's parameter in
            // ParameterNamesToTrack, which links the two inputs.
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "Polygons", false) { ParameterNamesToTrack = new[] { "Join_Features" } });
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "Updated_Polygons", false) { ToolNameToGenerateDefaultPath = "LU_Updated_Polygons" });
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "Join_Features", false) { ParameterNamesToTrack = new[] { "Polygons" } });
            _pageVMList.Add(new XtDistancePageVM(tool, this, "Umgebung") { ShowLabel = false });
            CurrentPage = _pageVMList.FirstOrDefault();
            tool.UpdateParameters(Parameters);
        }
    }
}
