/*
 * Assembles the GPX export wizard from five pages in this order: input features, output file, GPX
 * object type, attribute selection and export options. The last two pages are given typed
 * parameter objects fetched from Parameters instead of argument names, so they work directly on
 * those parameter instances.
 */
using Microsoft.Win32;
using System.Linq;
using System.Windows;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel.ExportToGpx;
using SoldeVik.IxdaVan.UITypeConverters;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public sealed class XtExport2GpxVM : XtBaseToolVM
  {
    public XtExport2GpxVM(IXtTool tool, IXtDocument document)
        : base(tool, document)
    {
      _pageVMList.Add(new XtDataSourceSelectorPageVM(tool, this, DatasetArgNames.input_features, false));

      _pageVMList.Add(
          new XtDataSourceSelectorPageVM(
              tool,
              this,
              DatasetArgNames.out_gpx_filename,
              false)
          {
            ToolNameToGenerateDefaultPath = GPToolNames.export2gpx
          });

      _pageVMList.Add(
          new XtEnumValuePageVM<GpxObjectType>(
              tool,
              this,
              ArgNames.output_gpx_type));

      _pageVMList.Add(
          new GpxExportAttributesPageViewModel(
              tool,
              this,
              (XtFeatureLayerParameter)Parameters[DatasetArgNames.input_features],
              (XtParametersParameter<GPXAttributeTypes>)Parameters[ArgNames.attributes],
              (XtBooleanValueParameter)Parameters[ArgNames.include_related_tables]));

      _pageVMList.Add(
          new XtGpxExportOptionsPageVM(
              tool,
              this,
              (XtCollectionParameter)Parameters[ArgNames.use_field],
              (XtBooleanValueParameter)Parameters[ArgNames_SoldeVikGP.compress_output]));

      // The wizard opens on the first page, and UpdateParameters runs last, after all pages exist.
      CurrentPage = _pageVMList.FirstOrDefault();
      tool.UpdateParameters(Parameters);
    }
  }
}
