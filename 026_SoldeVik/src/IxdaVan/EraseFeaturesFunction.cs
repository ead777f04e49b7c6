/*
 * Sets the inherited _xtTool to the XtEraseFeaturesTool instance; FunctionManager discovers this
 * sealed subclass by reflection and registers it.
 */
using SoldeVik.IxdaVan.Geoprocessing.Base;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using ESRI.ArcGIS.Geoprocessing;

namespace IxdaVan
{
  internal sealed class EraseFeaturesFunction : SoldeVikGPFunctionBase
  {
    public EraseFeaturesFunction()
      : base()
    {
      _xtTool = XtSingleton<XtEraseFeaturesTool>.Instance;
    }
  }
}
