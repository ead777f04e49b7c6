/*
 * Recognises chart renderers by the IChartRenderer interface and reports them as converted without
 * touching them, so no field names inside a chart renderer are remapped.
 */
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using SoldeVik.Common.Converters;

namespace IxdaVan
{
   /// <summary>
   /// Summary description for ChartRendererHandler.
   /// </summary>
   internal sealed class ChartRendererHandler : FeatureRendererBase
	{
      public ChartRendererHandler(bool a)
			: base(a)
		{
		}


      public override bool __n0b3edbad315b449626d018b2(IFeatureRenderer pRend)
      {
         return pRend is IChartRenderer;
      }


      public override bool __n484a6faa015631815fedf69a(IFeatureRenderer pRend, TableTransformationInfo info)
		{
			// Succeeds in every case; neither pRend nor info is read.
			return true;
		}
	}
}
