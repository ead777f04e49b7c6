/*
 * Builds the wizard view model for converting a grid to contours from four pages, in this order:
 * input raster, output features, contour definition and options. The constructor selects the first
 * page and calls tool.UpdateParameters once to fill in the initial parameter state. No handlers
 * are overridden, so parameter changes go through the base view model only.
 */
#region

using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Service;
using SoldeVik.IxdaVan.UI.Controller;
using SoldeVik.IxdaVan.UI.Model;
using SoldeVik.IxdaVan.UI.Util;

#endregion

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtConvertGridToContoursVM : XtBaseToolVM
    {
        private XtConvertGridToContoursDefinitionPageVM _inputPageVM;
        private XtConvertGridToContoursOptionsPageVM _outputPageVM;

        #region Constructors and Destructors

        public XtConvertGridToContoursVM(IXtTool tool, IXtDocument document) : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "in_raster"));
            // The tool name given here is used to generate a default output path.
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "out_features") { ToolNameToGenerateDefaultPath = "ConvertGridToContours" });
            _inputPageVM = new XtConvertGridToContoursDefinitionPageVM(tool, this);
            _pageVMList.Add(_inputPageVM);
            _outputPageVM = new XtConvertGridToContoursOptionsPageVM(tool, this);
            _pageVMList.Add(_outputPageVM);

            // Select the first page
            CurrentPage = _pageVMList.FirstOrDefault();

            // Init the parameters
            tool.UpdateParameters(Parameters);
        }

        #endregion
    }
}
