/*
 * Rewrites a bivariate renderer for a transformed table. It converts the main and variation
 * sub-renderers through RendererConverter and stores the results back. Any renderer implementing
 * IBivariateRenderer passes the type test. Conversion returns false as soon as either sub-renderer
 * cannot be converted.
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
	/// Summary description for BivariateRendererHandler.
	/// </summary>
	internal sealed class BivariateRendererHandler : FeatureRendererBase
	{
		public BivariateRendererHandler(bool a)
			: base(a)
		{
		}


		public override bool __n0b3edbad315b449626d018b2(IFeatureRenderer pRend)
		{
			return pRend is IBivariateRenderer;
		}


		public override bool __n484a6faa015631815fedf69a(IFeatureRenderer pRend, TableTransformationInfo info)
		{
			RendererConverter cartographyRenderer = new RendererConverter();
			IBivariateRenderer renderer = pRend as IBivariateRenderer;
			IFeatureRenderer featureRenderer = cartographyRenderer.ConvertRenderer(renderer.MainRenderer, info);
			// The main renderer is replaced only after a successful conversion. If that fails, the
			// variation renderer is never attempted and stays as it was.
			if (!(featureRenderer != null))
			{
				return false;
			}
			renderer.MainRenderer = featureRenderer;
			IFeatureRenderer featureRenderer1 = cartographyRenderer.ConvertRenderer(renderer.VariationRenderer, info);
			if (featureRenderer1 == null)
			{
				return false;
			}
			renderer.VariationRenderer = featureRenderer1;
			return true;
		}
	}
}
