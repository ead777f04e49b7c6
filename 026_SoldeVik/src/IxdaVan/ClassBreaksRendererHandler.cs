/*
 * Remaps the classification field and then the normalization field of a class breaks renderer to
 * their names in the transformed table, using FindOutputField. A field is looked up only when it
 * is set, and a null or empty lookup result makes the method return false.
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
	/// Summary description for ClassBreaksRendererHandler.
	/// </summary>
	internal sealed class ClassBreaksRendererHandler : FeatureRendererBase
	{

		public ClassBreaksRendererHandler(bool a)
			: base(a)
		{
		}


		public override bool __n0b3edbad315b449626d018b2(IFeatureRenderer pRend)
		{
			return pRend is IClassBreaksRenderer;
		}


		public override bool __n484a6faa015631815fedf69a(IFeatureRenderer pRend, TableTransformationInfo info)
        {
            var classBreaks = pRend as IClassBreaksRenderer;
            var fieldName = classBreaks.Field;
            if (!string.IsNullOrEmpty(fieldName))
            {
                var outputField = info.FindOutputField(fieldName);
                // The lookup result is assigned before it is checked, so a failed lookup leaves
                // Field empty and NormField is never processed.
                classBreaks.Field = outputField;
                if (string.IsNullOrEmpty(outputField))
                {
                    return false;
                }
            }
            fieldName = classBreaks.NormField;
            // An unset NormField leaves nothing more to remap; for example, Field mapped and
            // NormField empty returns true.
            if (string.IsNullOrEmpty(fieldName))
            {
                return true;
            }
            var outputNormField = info.FindOutputField(fieldName);
            classBreaks.NormField = outputNormField;
            if (string.IsNullOrEmpty(outputNormField))
            {
                return false;
            }
            return true;
        }
	}
}
