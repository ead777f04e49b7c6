using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.IxdaVan.Geoprocessing.Base;
using ESRI.ArcGIS.Carto;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.Density;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.esriSystem;

namespace IxdaVan
{
    /// <summary>
    /// GP function to run the XT Density Tool
    /// </summary>
    internal sealed class DensityFunction : SoldeVikGPFunctionBase
  {
        public DensityFunction()
      : base()
    {
            _xtTool = XtSingleton<XtDensityTool>.Instance;
    }

    /// <summary>
    /// Determine the renderer for the output raster
    /// </summary>
    /// <param name="pParam">the parameter we are working with</param>
    /// <returns>the renderer</returns>
    public override object GetRenderer(IGPParameter pParam)
    {
        IDataset pDs = GpUtilities.OpenDataset(
          GpUtilities.UnpackGPValue(pParam.Value));
        if (pDs == null)
          return null;

          //classify the raster with a color ramp.
          RasterClassifyColorRampRenderer pRStretch = new RasterClassifyColorRampRendererClass();
        ((IRasterRendererColorRamp)pRStretch).ColorScheme = "Surface";

        ((IRasterClassifyUIProperties)pRStretch).ClassificationMethod = ((IClassifyGEN)new EqualIntervalClass()).ClassID;
        ((IRasterClassifyColorRampRenderer)pRStretch).ClassCount = 10;
        ((IRasterRenderer)pRStretch).Update();

        ((IRasterDataset3)pDs).PrecalculateStats(null);
        //compute statistics and histogram of the first band
        ((IRasterBandCollection)pDs).Item(0).ComputeStatsAndHist();

        IRaster pRaster = ((IRasterDataset)pDs).CreateDefaultRaster();
        ((IRasterRenderer)pRStretch).Raster = pRaster;
        ((IRasterRenderer)pRStretch).Update();

        return pRStretch;
    }
  }
}
