/*
 * Remaps the rotation field of a renderer implementing IRotationRenderer to its output name. A
 * renderer without a rotation field needs no change and succeeds.
 */
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using SoldeVik.Common.Utilities;
using SoldeVik.Common.Converters;

namespace IxdaVan
{
	/// <summary>
	/// Summary description for RotationRendererHandler.
	/// </summary>
	internal sealed class RotationRendererHandler : FeatureRendererBase
	{
		public RotationRendererHandler(bool a)
			: base(a)
		{
		}


		public override bool __n0b3edbad315b449626d018b2(IFeatureRenderer pRend)
		{
			return pRend is IRotationRenderer;
		}


		public override bool __n484a6faa015631815fedf69a(IFeatureRenderer pRend, TableTransformationInfo info)
		{
			IRotationRenderer rotationRenderer = pRend as IRotationRenderer;
			string fieldName = rotationRenderer.RotationField;
			if (!string.IsNullOrEmpty(fieldName))
			{
				string outputField = info.FindOutputField(fieldName);
				// Set before the check, so a failed lookup clears the rotation field as well as
				// returning false.
				rotationRenderer.RotationField = outputField;
				if (string.IsNullOrEmpty(outputField))
				{
					return false;
				}
			}
			return true;
		}
	}
}
