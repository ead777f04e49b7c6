/*
 * Points the inherited _xtTool at the XtTransferConvertFeaturesTool instance; as a concrete
 * SoldeVikGPFunctionBase subclass it is found by FunctionManager's scan and registered under its
 * Name.
 */
using SoldeVik.IxdaVan.Utilities;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using SoldeVik.IxdaVan.Geoprocessing.Base;
using SoldeVik.IxdaVan.Core.Utilities;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.IxdaVan.Tools;


namespace IxdaVan
{
  internal sealed class TransferConvertFeaturesFunction : SoldeVikGPFunctionBase
  {
    public TransferConvertFeaturesFunction()
      : base()
    {
      _xtTool = XtSingleton<XtTransferConvertFeaturesTool>.Instance;
    }
  }
}
