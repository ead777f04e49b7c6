/*
 * Exposes an ArcMap COM command for the raster zonal statistics tool; execution hands its
 * singleton UI tool to the base class dialog, whose view model ApplyCallbackDialog builds from
 * that tool and the document.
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
  [Guid("a666b9a5-80bf-4684-b09a-e39ebb0aac82")]
  [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.ExtractRasterZonalStatisticsCmd")]
  public sealed class ExtractRasterZonalStatisticsCmd : SoldeVikPaidCommand
  {
    public ExtractRasterZonalStatisticsCmd() : base(XtSingleton<XtExtractRasterZonalStatisticsUITool>.Instance)
    {
    }

    public override bool Enabled
    {
      get
      {
        // A document that is not an IMxDocument disables the command; otherwise only a focus map
        // is required.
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
      return new XtExtractRasterZonalStatisticsVM(_xtTool, document);
    }
  }
}
