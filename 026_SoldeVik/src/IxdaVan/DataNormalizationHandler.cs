/*
 * Remaps the normalization field of any renderer implementing IDataNormalization to its name in
 * the transformed table. An unset field counts as success, while a field whose lookup yields null
 * or empty fails.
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
	/// Summary description for DataNormalizationHandler.
	/// </summary>
	internal sealed class DataNormalizationHandler : FeatureRendererBase
	{
		public DataNormalizationHandler(bool a)
			: base(a)
		{
		}

		public override bool __n0b3edbad315b449626d018b2(IFeatureRenderer pRend)
		{
			return pRend is IDataNormalization;
		}
		public override bool __n484a6faa015631815fedf69a(IFeatureRenderer pRend, TableTransformationInfo info)
		{
			IDataNormalization normalization = pRend as IDataNormalization;
			string fieldName = normalization.NormalizationField;
			if (!string.IsNullOrEmpty(fieldName))
			{
				string outputField = info.FindOutputField(fieldName);
				// Assigned before the check, so a failed lookup leaves the renderer with an empty
				// normalization field.
				normalization.NormalizationField = outputField;
				if (string.IsNullOrEmpty(outputField))
				{
					return false;
				}
			}
			return true;
		}
	}
}
