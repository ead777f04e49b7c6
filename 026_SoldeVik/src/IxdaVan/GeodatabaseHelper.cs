using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto; 
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using SoldeVik.Utils; 

namespace IxdaVan
{
    internal class SchemaHelper
    {
        #region Methods
        /// <summary>
        /// Creates a new geometry definition.
        /// </summary>
        /// <param name="geometryType">The geometry type.</param>
        /// <param name="hasZ">Indicates if the geometry should have z values.</param>
        /// <param name="spatialReference">The geometry's spatial reference.</param>
        /// <returns>An <see cref="IGeometryDefEdit"/> for a new geometry.</returns>
        internal static IGeometryDefEdit CreateGeometryDef(esriGeometryType geometryType, bool hasZ, ISpatialReference spatialReference)
        {
            IGeometryDefEdit geomDef = new GeometryDefClass();
            IGeometryDefEdit geomDefEdit = geomDef;
            geomDefEdit.GeometryType = geometryType;
            // Only a spatial reference that exposes resolution settings gets its resolution built
            // from the horizon; any other reference, null included, is assigned unchanged.
            var resolution = spatialReference as ISpatialReferenceResolution;
            if (resolution != null)
                resolution.ConstructFromHorizon();
            // The reference is set after the resolution step so the definition carries the
            // adjusted settings.
            geomDef.SpatialReference = spatialReference;
            // Z is switched on only when asked; otherwise the new definition keeps its own
            // default.
            if (hasZ)
                geomDef.HasZ = true;

            return geomDef;
        }

        /// <summary>
        /// Creates a new field definition.
        /// </summary>
        /// <param name="fieldName">The name of the field.</param>
        /// <param name="fieldType">The type of the field.</param>
        /// <param name="defaultValue">The default value for the field.</param>
        /// <param name="nullable">Indicates if the field should be nullable.</param>
        /// <returns>An <see cref="IFieldEdit"/> object representing the new field.</returns>
        internal static IFieldEdit CreateField(string fieldName, esriFieldType fieldType, object defaultValue, bool nullable)
        {
            var field = new FieldClass { Type = fieldType, Name = fieldName, AliasName = fieldName, Editable = true, IsNullable = nullable };
            // A null default is never written, so the field keeps the default it was created with.
            if (defaultValue != null)
                field.DefaultValue = defaultValue;

            return field;
        }

        /// <summary>
        /// Gets the value of the specified field and cleans it up if necessary.
        /// </summary>
        /// <param name="field">The field object to clean up.</param>
        /// <param name="fieldValue">The field value to clean up.</param>
        /// <returns>A clean value of the specified field.</returns>
        internal static object CoerceFieldValue(IField field, object fieldValue)
        {
            try
            {
                object cleanValue;
                if (fieldValue == null)
                {
                    // A missing value becomes DBNull for nullable fields; for non-nullable fields
                    // it becomes the field's own default, which may itself be null.
                    cleanValue = field.IsNullable ? DBNull.Value : field.DefaultValue;
                }
                else
                {
                    cleanValue = fieldValue;

                    //ONLY VALIDATE IF NON-NULL

                    //based on the type of field
                    var fieldType = field.Type;
                    switch (fieldType)
                    {
                        case esriFieldType.esriFieldTypeString:
                            var stringVal = fieldValue as string;
                            var length = field.Length;
                            // Text longer than the field length is cut from the end, e.g.
                            // "ABCDEFGH" into a length-5 field becomes "ABCDE"; non-string values
                            // pass through unchanged.
                            if (stringVal != null && stringVal.Length > length)
                            {
                                stringVal = stringVal.Substring(0, length);
                                cleanValue = stringVal;
                            }
                            break;

                        case esriFieldType.esriFieldTypeDouble:
                        case esriFieldType.esriFieldTypeSingle:
                            double dval;
                            // Values are parsed from their text form with invariant culture, so
                            // "3.5" parses but "3,5" does not; a value that fails to parse becomes
                            // null rather than keeping the raw input.
                            cleanValue = double.TryParse(fieldValue.ToString(), System.Globalization.NumberStyles.Any,
                                                          System.Globalization.CultureInfo.InvariantCulture, out dval)
                                             ? (object)dval
                                             : null;
                            break;

                        case esriFieldType.esriFieldTypeSmallInteger:
                        case esriFieldType.esriFieldTypeInteger:
                            //boolean values are stored as integers
                            var boolValue = fieldValue as bool?;
                            if (boolValue != null)
                            {
                                cleanValue = boolValue.Value ? 1 : 0;
                            }
                            else
                            {
                                int i;
                                // Both small and long integer fields are parsed as Int32, and
                                // NumberStyles.Any rejects fractional input such as "2.5", giving
                                // null.
                                cleanValue = int.TryParse(fieldValue.ToString(), System.Globalization.NumberStyles.Any,
                                                          System.Globalization.CultureInfo.InvariantCulture, out i)
                                                 ? (object)i
                                                 : null;
                            }
                            break;
                    }
                }

                return cleanValue;
            }
            catch (Exception e)
            {
                // Any failure while reading the field or converting is logged and the method
                // returns null instead of throwing.
                SoldeVik.IxdaVan.Logging.Logger.Error(e);
            }

            return null;
        }
        #endregion Methods
    }

    internal static class AnnotateLayerExtensions
    {
        #region Methods
        /// <summary>
        /// Creates an enumerator for all of the annotation properties in a collection.
        /// </summary>
        /// <param name="layerAnnotationCollection">The collection containing annotation properties.</param>
        /// <returns>An <see cref="IEnumerable{IAnnotateLayerProperties}"/> instance that can be used to enumerate all of the properties.</returns>
		public static IEnumerable<IAnnotateLayerProperties>  EnumerateProperties(this IAnnotateLayerPropertiesCollection layerAnnotationCollection)

		{
			// Items are read lazily by index, so the collection's Count is checked again on every
			// step of the enumeration.
			for (int i = 0 ; i < layerAnnotationCollection.Count ; i++)
			{
				IAnnotateLayerProperties annotateProperties;
				IElementCollection placed, unplaced;
				// Only the properties are yielded; the placed and unplaced element collections
				// returned with them are discarded.
				layerAnnotationCollection.QueryItem(i, out annotateProperties, out placed, out unplaced);
				yield return annotateProperties;
			}

		}
        #endregion Methods
    }
}
