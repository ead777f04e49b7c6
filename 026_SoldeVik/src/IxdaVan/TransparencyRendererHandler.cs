/*
 * Remaps the transparency field of a renderer implementing ITransparencyRenderer to its name in
 * the transformed table. When no transparency field is set, it succeeds without a lookup.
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
	/// Summary description for TransparencyRendererHandler.
	/// </summary>
	internal sealed class TransparencyRendererHandler : FeatureRendererBase
	{

		public TransparencyRendererHandler(bool a)
			: base(a)
		{
		}


		public override bool __n0b3edbad315b449626d018b2(IFeatureRenderer pRend)
		{
			return pRend is ITransparencyRenderer;
		}


		public override bool __n484a6faa015631815fedf69a(IFeatureRenderer pRend, TableTransformationInfo info)
		{
			ITransparencyRenderer renderer = pRend as ITransparencyRenderer;
			string fieldName = renderer.TransparencyField;
			if (!string.IsNullOrEmpty(fieldName))
			{
				string outputField = info.FindOutputField(fieldName);
				// The lookup result replaces the field before it is tested, so a failed lookup
				// leaves the field empty and returns false.
				renderer.TransparencyField = outputField;
				if (string.IsNullOrEmpty(outputField))
				{
					return false;
				}
			}
			return true;
		}
	}
}
