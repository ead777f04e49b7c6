/*
 * Remaps the proportional-size field of a pie chart renderer to its output name via
 * FindOutputField. With no proportional field, the renderer is left alone and the method succeeds.
 */
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using SoldeVik.Common.Converters;
using SoldeVik.Common.Utilities;

namespace IxdaVan
{
   /// <summary>
   /// Summary description for PieChartRendererHandler.
   /// </summary>
   internal sealed class PieChartRendererHandler : FeatureRendererBase
	{
      public PieChartRendererHandler(bool a)
			: base(a)
		{
		}


      public override bool __n0b3edbad315b449626d018b2(IFeatureRenderer pRend)
      {
         return pRend is IPieChartRenderer;
      }


      public override bool __n484a6faa015631815fedf69a(IFeatureRenderer pRend, TableTransformationInfo info)
		{
			IPieChartRenderer renderer = pRend as IPieChartRenderer;
			string fieldName = renderer.ProportionalField;
			if (!string.IsNullOrEmpty(fieldName))
			{
				string outputField = info.FindOutputField(fieldName);
				// The renderer takes the lookup result even when it is null or empty, and the
				// method then returns false in that case.
				renderer.ProportionalField = outputField;
				if (string.IsNullOrEmpty(outputField))
				{
					return false;
				}
			}
			return true;
		}
	}
}
