/*
 * Exposes an ArcMap COM command for the raster value extraction tool; execution hands the
 * singleton tool to the base class dialog, whose view model ApplyCallbackDialog builds.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  [Guid("e3ce7bf7-6dcf-4bd5-96e7-a0316c8cbea7")]
  [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.ExtractRasterValuesCmd")]
  public sealed class ExtractRasterValuesCmd : SoldeVikPaidCommand
  {
    public ExtractRasterValuesCmd() : base(XtSingleton<XtExtractRasterValuesTool>.Instance)
    {
    }

    public override bool Enabled
    {
      get
      {
        // Any document that is not an IMxDocument yields null here, so the command stays disabled;
        // otherwise it needs a focus map.
        IMxDocument mxDocument = Document as IMxDocument;
        if (mxDocument == null)
          return false;
        return mxDocument.FocusMap != null;
      }
    }

    protected override void DoExecute()
    {
      ShowToolDialog(ApplyCallbackDialog);
    }

    private XtBaseToolVM ApplyCallbackDialog(IXtDocument document)
    {  
      return new XtExtractRasterValuesVM(_xtTool, document);
    }
  }
}
