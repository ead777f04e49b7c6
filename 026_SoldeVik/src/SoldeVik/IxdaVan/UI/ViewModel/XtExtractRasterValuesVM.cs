/*
 * Builds the raster-value extraction dialog from three pages in a fixed order: a footprint input
 * selector, a page listing RasterBand entries for the Bands parameter, and an output directory
 * selector. It opens on the first page and then refreshes the tool parameters.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel.Parameters;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public  class XtExtractRasterValuesVM : XtBaseToolVM
    {
        public XtExtractRasterValuesVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
            _pageVMList.Add(new XtDataSourceSelectorXPageVM(tool, this, ToolParameterNames.InputFootprints));
            _pageVMList.Add(new XtParametersPageVM<RasterBand>(tool, this, ToolParameterNames.Bands));
            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, ToolParameterNames.OutputDirectory));

            CurrentPage = _pageVMList.FirstOrDefault();

            tool.UpdateParameters(Parameters, null);
        }
    }
}
