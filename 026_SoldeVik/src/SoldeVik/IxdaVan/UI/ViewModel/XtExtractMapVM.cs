/*
 * Builds the extract-map wizard from six pages: source, boundaries, an output document selector,
 * an output workspace selector, a coordinate system page and an options page. Each of the two
 * selectors gets a lambda that computes a default location on demand. Each selector is also
 * validated once here, so errors or warnings show before the user edits anything.
 */
using System.IO;
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Properties;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.IO;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel.ExtractMap;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public class XtExtractMapVM : XtBaseToolVM
  {
    public XtExtractMapVM(IXtTool tool, IXtDocument document)
        : base(tool, document)
    {
      _pageVMList.Add(new XtExtractMapSourcePageVM(tool, this));
      _pageVMList.Add(new XtExtractMapBoundariesPageVM(tool, this));

      // The Description of the OutMxdDoc parameter becomes the selector's quick-links label.
      var inputFile = (XtFileParameter)Parameters[ArgNames_SoldeVikGP.OutMxdDoc];
      var outputFileVm = new XtDataSourceSelectorPageVM(tool, this, ArgNames_SoldeVikGP.OutMxdDoc, false);
      outputFileVm.DataContext.QuickLinksLabel = inputFile.Description;
      outputFileVm.DataContext.InputFieldTooltip = Resources.ExtractMap_out_file_Tooltip2;
      // Runs only when a default is requested, so it reads mxdDb and OutWorkspace as they are at
      // that moment, not as they were at construction.
      outputFileVm.DataContext.GenerateDefaultLocationAction = (param) => {
        var mxdDbPath = (XtFileParameter)Parameters[ArgNames.mxdDb];
        var mxdDbFileName = Path.GetFileNameWithoutExtension(mxdDbPath.ValueAsText);
        // For an mxdDb of "C:\maps\city.mxd" the folder name is "city"; an empty or null path
        // falls back to "XtExtractMapout".
        var mxdDbFolder = string.IsNullOrEmpty(mxdDbFileName) ? "XtExtractMapout" : mxdDbFileName;
        var workspace = (XtWorkspaceParameter)Parameters[ArgNames_SoldeVikGP.OutWorkspace];
        var outputFile = ((XtDataSourceSelectorVM)param).Parameter as XtFileParameter;
        // The output value is cleared before ValidateMxdPath receives it together with the
        // workspace, the database path and the folder name.
        outputFile.ValueAsText = string.Empty;
        XtExtractMapMainTool.ValidateMxdPath(outputFile, workspace, mxdDbPath, mxdDbFolder, out string mxdDbPAth, out string docFilename);
      };

      var validationResults = _tool?.ValidateParameter(Parameters[ArgNames_SoldeVikGP.OutMxdDoc], Parameters);
      // Messages are attached only when validation reports errors or warnings.
      if (validationResults.HasErrors || validationResults.HasWarnings)
        outputFileVm.SetMessages(validationResults);

      _pageVMList.Add(outputFileVm);

      var outputLocation = new XtDataSourceSelectorPageVM(tool, this, ArgNames_SoldeVikGP.OutWorkspace, false);
      outputLocation.DataContext.InputFieldTooltip = Resources.ExtractMap_output_storage_Tooltip2;
      outputLocation.DataContext.ShowGenerateHomeGdbLocationCommand = false;

      // Names the workspace after the first host parameter, so "C:\data\roads.shp" gives
      // "C:\data\roads-process.gdb". When there is no host value, the workspace is left unchanged.
      outputLocation.DataContext.GenerateDefaultLocationAction = (param) => {
        var outputWorkSpace = ((XtDataSourceSelectorVM)param).Parameter as XtWorkspaceParameter;

        var hostParameter = outputWorkSpace?.HostParameters.FirstOrDefault();
        if (!string.IsNullOrEmpty(hostParameter?.ValueAsText))
        {
          var path = Path.GetDirectoryName(hostParameter.ValueAsText);
          var name = Path.GetFileNameWithoutExtension(hostParameter.ValueAsText);
          outputWorkSpace.ValueAsText = Path.Combine(path, name + "-process" + ".gdb");
        }
      };

      // The workspace is checked the same way as the output document above.
      validationResults = _tool?.ValidateParameter(Parameters[ArgNames_SoldeVikGP.OutWorkspace], Parameters);
      if (validationResults.HasErrors || validationResults.HasWarnings)
        outputLocation.SetMessages(validationResults);

      _pageVMList.Add(outputLocation);
      // The coordinate system page takes its label and tooltip from the extract-map resources.
      var spaRefPageVM = new XtCoordinateSystemPageVM(tool, this);
      spaRefPageVM.OutputSpatialReferenceControlVM.QuickLinksLabel = Resources.ExtractMap_spatial_ref_Description;
      spaRefPageVM.OutputSpatialReferenceControlVM.Tooltip = Resources.ExtractMap_spatial_ref_Tooltip2;
      _pageVMList.Add(spaRefPageVM);
      _pageVMList.Add(new XtExtractMapOptionsPageVM(tool, this));

      CurrentPage = _pageVMList.FirstOrDefault();
      tool.UpdateParameters(Parameters);
    }
  }
}
