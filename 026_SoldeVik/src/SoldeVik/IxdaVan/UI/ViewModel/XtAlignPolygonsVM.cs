/*
 * Builds the wizard pages for the polygon-alignment tool in display order: three optional
 * data-source selectors, an output page, a search-radius page with its slider hidden and an
 * id-field page. It then shows the first page and has the tool update itself from the shared
 * parameters.
 */
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtAlignPolygonsVM : XtBaseToolVM
    {
        public XtAlignPolygonsVM(IXtTool tool, IXtDocument document) : base(tool, document)
        {
              _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "TargetPolygons"
                                                                     , mandatory: false)
              );
              _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "TopologyPolygons"
                                                                    , mandatory: false)
              );

            _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, "AlignmentPolygons"
                                                                    , mandatory: false)
            );

            _pageVMList.Add(new XtOutputCSPageVM(tool, this, "Target Dataset", "Output "));

            _pageVMList.Add(new XtDistancePageVM(tool, this, nameof(IXtTool.SearchRadius)) { ShowSlider = false });

            // The tool is cast to XtAlignPolygonsTool to read its id field name, so any other
            // IXtTool type throws InvalidCastException here.
            _pageVMList.Add(new XtIdFieldPageVM(tool, this, "Field to populate", ((XtAlignPolygonsTool)tool).IdField.FieldName));

            // Assigned only after every page is added, so FirstOrDefault yields the first selector
            // rather than null.
            CurrentPage = _pageVMList.FirstOrDefault();

            tool.UpdateParameters(Parameters, null);
        }
    }
}
