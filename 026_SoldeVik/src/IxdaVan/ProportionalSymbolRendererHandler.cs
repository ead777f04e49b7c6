/*
 * Remaps the value field and then the normalization field of a proportional symbol renderer to
 * their names in the transformed table. An unset field is skipped, and a failed lookup ends the
 * conversion with false.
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
	/// Summary description for ProportionalSymbolRendererHandler.
	/// </summary>
	internal sealed class ProportionalSymbolRendererHandler : FeatureRendererBase
	{
		public ProportionalSymbolRendererHandler(bool a)
			: base(a)
		{
		}
		public override bool __n0b3edbad315b449626d018b2(IFeatureRenderer pRend)
		{
			return pRend is IProportionalSymbolRenderer;
		}
		public override bool __n484a6faa015631815fedf69a(IFeatureRenderer pRend, TableTransformationInfo info)
        {
            var renderer = pRend as IProportionalSymbolRenderer;
            var fieldName = renderer.Field;
            if (!string.IsNullOrEmpty(fieldName))
            {
                var outputField = info.FindOutputField(fieldName);
                // Written before the check, so if the lookup fails, Field is left empty and
                // NormField keeps its source name.
                renderer.Field = outputField;
                if (string.IsNullOrEmpty(outputField))
                {
                    return false;
                }
            }
            fieldName = renderer.NormField;
            // For example, Field "POP" mapped and NormField empty returns true after a single
            // lookup.
            if (string.IsNullOrEmpty(fieldName))
            {
                return true;
            }
            var outputNormField = info.FindOutputField(fieldName);
            renderer.NormField = outputNormField;
            if (string.IsNullOrEmpty(outputNormField))
            {
                return false;
            }
            return true;
        }
	}
}
