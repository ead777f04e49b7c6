/*
 * Renames every field listed by a renderer implementing IRendererFields, index by index, to the
 * name FindOutputField gives for the transformed table.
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
	/// Summary description for RendererFieldsHandler.
	/// </summary>
	internal sealed class RendererFieldsHandler : FeatureRendererBase
	{
		public RendererFieldsHandler(bool a)
			: base(a)
		{
		}


		public override bool __n0b3edbad315b449626d018b2(IFeatureRenderer pRend)
		{
			return pRend is IRendererFields;
		}


		public override bool __n484a6faa015631815fedf69a(IFeatureRenderer pRend, TableTransformationInfo info)
		{
			IRendererFields rendererField = pRend as IRendererFields;
			int fieldCount = rendererField.FieldCount;
			int index = 0;
			while (index < fieldCount)
			{
				string field = rendererField.get_Field(index);
				string outputField = info.FindOutputField(field);
				// Unlike the single-field handlers, an empty field name is looked up too. The
				// first failed lookup returns false; earlier indexes stay renamed and later ones
				// keep their source names.
				if (string.IsNullOrEmpty(outputField))
				{
					return false;
				}
				else
				{
					rendererField.set_Field(index, outputField);
					index++;
				}
			}
			return true;
		}
	}
}
