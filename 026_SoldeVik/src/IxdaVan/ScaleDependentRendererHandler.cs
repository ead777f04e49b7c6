/*
 * Converts each sub-renderer of a scale-dependent renderer through RendererConverter. Converted
 * ones are put back at their index and those that fail are removed. The result is true only if
 * nothing was removed.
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
	/// Summary description for ScaleDependentRendererHandler.
	/// </summary>
	internal sealed class ScaleDependentRendererHandler : FeatureRendererBase
	{
		public ScaleDependentRendererHandler(bool a)
			: base(a)
		{
		}
		public override bool __n0b3edbad315b449626d018b2(IFeatureRenderer pRend)
		{
			return pRend is IScaleDependentRenderer;
		}
		public override bool __n484a6faa015631815fedf69a(IFeatureRenderer pRend, TableTransformationInfo info)
		{
			IScaleDependentRenderer renderer = pRend as IScaleDependentRenderer;

			bool flag = true;
			int index = 0;
			// RendererCount is read again on every pass because removals shrink the list.
			while (index < renderer.RendererCount)
			{
				IFeatureRenderer item = renderer.get_Renderer(index) as IFeatureRenderer;
				if (item == null)
				{
					index++;
					continue;
				}
				IFeatureRenderer converted = new RendererConverter().ConvertRenderer(item, info);
				if (converted != null)
				{
					renderer.set_Renderer(index, converted);
					index++;
				}
				else
				{
					// The index is not advanced after a removal, since the following renderers
					// take the lower positions. Entries that are not IFeatureRenderer are skipped
					// unchanged.
					renderer.RemoveRenderer(item);
					if (flag)
					{
						flag = false;
					}
				}
			}
			return flag;
		}
	}
}
