namespace IxdaVan
{
   using System;
   using System.Collections.Generic;
   using System.Data;
   using System.Diagnostics.CodeAnalysis;
   using System.Linq;

   using ESRI.ArcGIS.Geodatabase;

   using SoldeVik.IxdaVan.Core.Enums;

   using SoldeVik.GPX;
   using SoldeVik.Utils.AL;

   internal static class GpxFieldIndexMapper
   {
      #region Public Properties

      // Mapping between common GPX attribute names and the corresponding attribute types.
      public static IDictionary<string, GPXAttributeTypes> AttributeTypeMap = 
         new Dictionary<string, GPXAttributeTypes>
         {
            { GpxFeature.CommonAttributeNames.Name,        GPXAttributeTypes.Name },
            { GpxFeature.CommonAttributeNames.Description, GPXAttributeTypes.Description },
            { GpxFeature.CommonAttributeNames.Comment,     GPXAttributeTypes.Comment },
            { GpxPoint.PointAttributeNames.SymbolName,     GPXAttributeTypes.Symbol },
            { GpxPoint.PointAttributeNames.Time,           GPXAttributeTypes.Time },
            { GpxPoint.PointAttributeNames.Elevation,      GPXAttributeTypes.Elevation}
         };
      #endregion

      #region Public Methods and Operators

      public static int[] GetFieldIndexes(
         ITable table, GpxFeatureType featureType, ExportOptions2 options, IDictionary<GPXAttributeTypes, string> attributes)
      {
         return MapFieldIndexes(GpxHelpers.GetAttributes(featureType, options), table, featureType, attributes);
      }

      public static int[] GetExtensionFieldIndexes(ITable table, GpxFeatureType featureType)
      {
         IEnumerable<GpxAttributeDescriptor> gpxExtAttrs =
            GpxHelpers.GetFeatureExtensions(featureType).SelectMany(ext => ext.Attributes);
         return MapFieldIndexes(gpxExtAttrs.ToArray(), table, featureType, null);
      }

      /// <summary>
      /// Returns an array of field indices for the unqualified fields whose names start with the
      ///  prefix reserved for internal use.
      /// </summary>
      /// <param name="table">
      /// The source table (can be a feature class)
      /// </param>
      public static int[] GetUnprefixedFieldIndexes(ITable table)
      {
         List<int> gpxxFieldIndices = new List<int>();

         // Table might be an object class or a feature class
         IFields spatialFields = table.GetUnqualifiedFields();
         if (spatialFields == null)
         {
            return gpxxFieldIndices.ToArray();
         }

         int fieldCount = spatialFields.FieldCount;
         for (int i = 0; i < fieldCount; ++i)
         {
            // Test if this is a field we reserve for "our" internal use.
            IField field = spatialFields.Field[i];
            if (field.Name.StartsWith("XTP_"))
            {
               gpxxFieldIndices.Add(i);
            }
         }

         return gpxxFieldIndices.ToArray();
      }

      /// <summary>
      /// Returns an array of field indices for the fields to export for the given feature type:
      ///  the object id and shape fields, the service fields, and the fields mapped to GPX attributes.
      /// </summary>
      /// <param name="fields">
      /// The collection of fields for the source feature class
      /// </param>
      /// <param name="featureType">
      /// The type of GPX feature that the source feature holds
      /// </param>
      public static int[] GetExportFieldIndexes(
         this IFields fields,
         GpxFeatureType featureType,
         IDictionary<GPXAttributeTypes, string> attributes,
         bool isPrimaryKeyExported,
         Dictionary<string, string> gpxx)
      {
         int oidField = fields.FindFieldByType(esriFieldType.esriFieldTypeOID, 0);
         int shapeField = fields.FindFieldByType(esriFieldType.esriFieldTypeGeometry, 0);

         int[] ret = new[] { oidField, shapeField };

         string[] featureAttrs = GpxHelpers.GetServiceFieldNames(featureType);
         GpxAttribute[] attrs = GpxHelpers.GetAttributes(featureType, ExportOptions2.Standard);

         IEnumerable<string> ftAttrs =
            attrs.Where(a =>
            {
               string name = a.Name;

               // Return true if a field has been specified for the attribute
               GPXAttributeTypes eAttrName;
               if (AttributeTypeMap.TryGetValue(name, out eAttrName))
               {
                  if (attributes != null && attributes.ContainsKey(eAttrName))
                  {
                     gpxx.Add(a.Field.Name, attributes[eAttrName]);
                     return true;
                  }
               }

               return false;
            }).Select(attr => attr.Field.Name);

         if (isPrimaryKeyExported)
         {
            // All attributes + user (".XTP") attributes + extension attributes
            IEnumerable<string> fullAttrNames = GpxHelpers.GetAttributes(featureType, ExportOptions2.Full)
               .Select(attr => attr.Field.Name);

            IEnumerable<string> gpxxAttrs = fields.AsEnumerable()
               .Select(f => f.Name)
               .Where(fName => fName.StartsWith("XTP_"));

            IEnumerable<string> gpxAttrNames = GpxHelpers.GetFeatureExtensions(featureType)
               .SelectMany(ext => ext.Attributes)
               .Select(attr => attr.Field.Name);

            ftAttrs = ftAttrs.Union(fullAttrNames).Union(gpxxAttrs).Union(gpxAttrNames);
         }

         return ret.Union(featureAttrs.Union(ftAttrs).Select(a => fields.FindField(a)).Where(x => x >= 0)).ToArray();
      }

      /// <summary>
      /// Returns an array of field indices for the GPX attributes in the given table.
      /// </summary>
      /// <param name="attributes">
      /// The attributes to map.
      /// </param>
      /// <param name="table">
      /// The source table.
      /// </param>
      /// <param name="featureType">
      /// The feature type to be exported.
      /// </param>
      private static int[] MapFieldIndexes(
         IReadOnlyList<GpxAttribute> attributes,
         ITable table, 
         GpxFeatureType featureType, 
         IDictionary<GPXAttributeTypes, string> specifiedExportFields)
      {
         int count = attributes.Count;
         var ret = Enumerable.Repeat(-1, count).ToList();

         IFields fields = table.Fields;
         IFields spatialFields = table.GetUnqualifiedFields();
         if (fields == null)
         {
            return ret.ToArray();
         }

         for (int i = 0; i < count; ++i)
         {
            string name = "";

            GpxAttribute ga = attributes[i];
            GPXAttributeTypes eAttrName;
            if (AttributeTypeMap.TryGetValue(ga.Name, out eAttrName))
            {
               if (specifiedExportFields != null)
               {
                  if (specifiedExportFields.ContainsKey(eAttrName))
                  {
                     name = specifiedExportFields[eAttrName];
                  }
               }
            }
            else
            {
               name = ga.Field.Name;
            }
           
            int ii = fields.FindField(name);
            if (ii < 0)
            {
               ii = spatialFields.FindField(name);
            }
            
            ret[i] = ii;
         }

         return ret.ToArray();
      }
      #endregion
   }
}
