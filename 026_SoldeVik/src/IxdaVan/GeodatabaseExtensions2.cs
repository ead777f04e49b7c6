/*
 * Turns geodatabase field types and geometry definitions into display labels taken from the
 * localized resource strings. Both methods are stateless extension methods. A field type maps
 * straight to one resource string. A geometry definition first maps its shape type to a resource
 * string and then adds Z and M markers read from the same definition. Values with no mapping give
 * an empty string rather than an exception.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.UI;

namespace IxdaVan
{
	internal static class GeodatabaseExtensions2
	{
		#region Membros de esriFieldType

		/// <summary>
		/// Each listed field type returns its own resource string. Any value not listed falls
		/// through to the default and returns an empty string, so callers get empty rather than an
		/// error for an unmapped type.
		/// </summary>
		public static String GetFieldTypeLabel(
			this esriFieldType fieldType)
		{
			switch (fieldType)
			{
				case esriFieldType.esriFieldTypeBlob:
					{
						return Resources.LocalizedString18;
					}

				case esriFieldType.esriFieldTypeDate:
					{
						return Resources.LocalizedString19;
					}

				case esriFieldType.esriFieldTypeDouble:
					{
						return Resources.LocalizedString20;
					}

				case esriFieldType.esriFieldTypeGeometry:
					{
						return Resources.LocalizedString21;
					}

				case esriFieldType.esriFieldTypeGlobalID:
					{
						return Resources.LocalizedString22;
					}

				case esriFieldType.esriFieldTypeGUID:
					{
						return Resources.LocalizedString23;
					}

				case esriFieldType.esriFieldTypeInteger:
					{
						return Resources.LocalizedString24;
					}

				case esriFieldType.esriFieldTypeOID:
					{
						return Resources.LocalizedString25;
					}

				case esriFieldType.esriFieldTypeRaster:
					{
						return Resources.LocalizedString26;
					}

				case esriFieldType.esriFieldTypeSingle:
					{
						return Resources.LocalizedString27;
					}

				case esriFieldType.esriFieldTypeSmallInteger:
					{
						return Resources.LocalizedString28;
					}

				case esriFieldType.esriFieldTypeString:
					{
						return Resources.LocalizedString29;
					}

				case esriFieldType.esriFieldTypeXML:
					{
						return Resources.LocalizedString30;
					}

				default:
					{
						return String.Empty;
					}
			}
		}

		#endregion

		#region Membros de IGeometryDef

		public static String GetGeometryDefLabel(
			this IGeometryDef geometryDef)
		{
			// Null is rejected up front because the switch below reads GeometryType from the
			// definition directly.
			if (geometryDef == null)
				throw new ArgumentNullException("geometryDef");
			var str = String.Empty;
			switch (geometryDef.GeometryType)
			{
				case esriGeometryType.esriGeometryPoint:
					{
						str = Resources.LocalizedString42;
						break;
					}

				case esriGeometryType.esriGeometryMultipoint:
					{
						str = Resources.LocalizedString41;
						break;
					}

				case esriGeometryType.esriGeometryPolyline:
					{
						str = Resources.LocalizedString44;
						break;
					}

				case esriGeometryType.esriGeometryPolygon:
					{
						str = Resources.LocalizedString43;
						break;
					}

				case esriGeometryType.esriGeometryMultiPatch:
					{
						str = Resources.LocalizedString40;
						break;
					}

				// Unlisted geometry types return here, before the Z/M check, so they never get any
				// suffix.
				default:
					{
						return String.Empty;
					}
			}

			// A suffix is added only when at least one flag is set. With both set, Z is appended
			// before M, so a polygon with HasZ and HasM true ends with the letters ZM.
			if (geometryDef.HasZ || geometryDef.HasM)
			{
				str += " (";
				if (geometryDef.HasZ)
					str += "Z";
				if (geometryDef.HasM)
					str += "M";
			}
			return str;
		}

		#endregion
	}
}
