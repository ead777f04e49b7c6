/*
 * Renames each value field of a unique value renderer to its output name in the transformed table,
 * stopping at the first field that cannot be mapped.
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
   /// Summary description for UniqueValueRendererHandler.
   /// </summary>
   internal sealed class UniqueValueRendererHandler : FeatureRendererBase
	{

		public UniqueValueRendererHandler(bool a)
			: base(a)
		{
		}


		public override bool __n0b3edbad315b449626d018b2(IFeatureRenderer pRend)
		{
			return pRend is IUniqueValueRenderer;
		}


		public override bool __n484a6faa015631815fedf69a(IFeatureRenderer pRend, TableTransformationInfo info)
		{
			// A direct cast, so a renderer without IUniqueValueRenderer throws
			// InvalidCastException here.
			IUniqueValueRenderer uniqueValue = (IUniqueValueRenderer)pRend;
			int fieldCount = uniqueValue.FieldCount;
			int index = 0;
			while (index < fieldCount)
			{
				string fieldName = uniqueValue.Field[index];
				string outputField = info.FindOutputField(fieldName);
				// With two fields where only the first maps, field 0 is renamed and false is
				// returned with field 1 unchanged.
				if (string.IsNullOrEmpty(outputField))
				{
					return false;
				}
				else
				{
					uniqueValue.Field[index] = outputField;
					index++;
				}
			}
			return true;
		}
	}
}
