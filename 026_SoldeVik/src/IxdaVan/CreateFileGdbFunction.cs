/*
 * Wires the XtCreateFileGdbTool instance into the inherited _xtTool field; the constructor runs
 * every time FunctionManager builds this function or its name.
 */
using SoldeVik.IxdaVan.Tools;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.IxdaVan.Geoprocessing.Base;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Utilities;


namespace IxdaVan
{
  internal sealed class CreateFileGdbFunction : SoldeVikGPFunctionBase
  {
    public CreateFileGdbFunction()
      : base()
    {
      _xtTool = XtSingleton<XtCreateFileGdbTool>.Instance;
    }
  }
}
