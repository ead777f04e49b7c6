/*
 * Builds the features-to-points dialog from four pages in a fixed order: input features, output
 * feature class, point type and id field. It then opens on the first page and refreshes the tool
 * parameters.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtFeatures2PointsVM : XtBaseToolVM
    {
        public XtFeatures2PointsVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, ToolParameterNames.InputFeatures));
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, ToolParameterNames.OutputFeatureClass) { ToolNameToGenerateDefaultPath = Constants.Tools.XtFeatures2Points });
            _pageVMList.Add(new XtFeatures2PointPointTypePageVM(tool, this, ToolParameterNames.PointType));
            // The id field page takes its default field name from the tool. The direct cast throws
            // InvalidCastException unless the tool is an XtFeatures2PointsUITool.
            _pageVMList.Add(new XtIdFieldPageVM(tool, this, ToolParameterNames.IdField, ((XtFeatures2PointsUITool)tool).IdField.FieldName));

            CurrentPage = _pageVMList.FirstOrDefault();
            tool.UpdateParameters(Parameters, null);
        }
    }
}
