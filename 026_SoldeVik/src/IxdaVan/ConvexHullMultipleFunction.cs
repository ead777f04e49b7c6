/*
 * Binds the XtConvexHullMultipleTool instance to the inherited _xtTool field; FunctionManager's
 * reflection scan finds this concrete subclass and registers it under its Name.
 */
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.IxdaVan.Geoprocessing.Base;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Core.Utilities;

namespace IxdaVan
{
  internal sealed class ConvexHullMultipleFunction : SoldeVikGPFunctionBase
  {

    public ConvexHullMultipleFunction()
      : base()
    {
      _xtTool = XtSingleton<XtConvexHullMultipleTool>.Instance;
    }
  }
}
