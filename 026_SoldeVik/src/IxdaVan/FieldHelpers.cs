/*
 * Decides whether feature layers can serve as the two inputs, and builds and validates the field
 * list for the output feature class. BuildOutputFields adds fields in a fixed order: an OID field,
 * the first layer's shape field with the chosen spatial reference, the first layer's selected
 * fields and optional ID field, then the second layer's. Attribute fields are copied through
 * CloneFieldForOutput, which retypes OID and GlobalID fields and reduces names to table and column
 * parts using the source workspace's SQL syntax. ValidateFieldNames then renames fields that break
 * shapefile or geodatabase naming rules and returns messages describing each change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Tools.Identity;
using SoldeVik.IxdaVan.Tools.Many2One;
using BriteTra.Resources;
using SoldeVik.IxdaVan.UI;

namespace IxdaVan
{
    internal sealed class FieldHelpers
    {
        /// <summary>
        /// IsLayerSupported accepts only these shape types, so layers of any other geometry type,
        /// such as multipatch, are rejected.
        /// </summary>
        public static readonly List<esriGeometryType> SupportedGeometryTypes = new List<esriGeometryType>
        {
            esriGeometryType.esriGeometryPoint,
            esriGeometryType.esriGeometryMultipoint,
            esriGeometryType.esriGeometryPolyline,
            esriGeometryType.esriGeometryPolygon
        };

        /// <summary>
        /// Returns false only for OID and geometry fields; every other type, including GlobalID and
        /// raster, counts as storable.
        /// </summary>
        public static bool IsStorableFieldType(esriFieldType fieldType)
        {
            return fieldType != esriFieldType.esriFieldTypeOID && fieldType != esriFieldType.esriFieldTypeGeometry;
        }

        public static bool IsFieldEditable(IField field)
        {
            return IsStorableFieldType(field.Type) && field.Editable;
        }

        public static bool IsLayerSupported(ILayer layer)
        {
            var featureLayer = layer as IFeatureLayer;
            // Non-feature layers and layers rejected by LayerChecker are filtered out before
            // FeatureClass is read.
            if (featureLayer == null || !LayerChecker.IsLayerValid(featureLayer, true)) return false;

            var featureClass = featureLayer.FeatureClass;
            // A missing feature class or fields collection makes the layer unsupported instead of
            // throwing further down.
            if (featureClass?.Fields == null) return false;

            return SupportedGeometryTypes.Contains(featureLayer.FeatureClass.ShapeType);
        }

        public static bool IsGeometryTypeCompatible(esriGeometryType geometryType, esriGeometryType? otherGeometryType)
        {
            // Relies on the numeric order point(1) < multipoint(2) < polyline(3) < polygon(4): a
            // polyline first type against a polygon other type gives 3 >= 4, false, while polygon
            // against point passes. A null other type always passes.
            return !otherGeometryType.HasValue || geometryType >= otherGeometryType;
        }

        public static bool AreLayersCompatible(IFeatureLayer firstLayer, IFeatureLayer secondLayer)
        {
            // A layer paired with itself is rejected, even when its geometry type would pass.
            return IsGeometryTypeCompatible(firstLayer.FeatureClass.ShapeType, secondLayer.FeatureClass.ShapeType) &&
                   !secondLayer.Equals(firstLayer);
        }

        public static ISpatialReference GetOutputSpatialReference(LayerParams layerParams, OutputStorage outputStorage)
        {
            var featureClass = GeoHelpers.GetFeatureClass((ILayer) layerParams.Layer);
            // A feature dataset's spatial reference takes precedence, because feature classes
            // inside a feature dataset share it; otherwise the input layer's own reference is
            // used.
            if (outputStorage.Dataset.Type == esriDatasetType.esriDTFeatureDataset)
                return GeoHelpers.GetSpatialReference((IDataset) outputStorage.Dataset);

            return GeoHelpers.GetSpatialReference(featureClass as IDataset);
        }

        public static OutputFields BuildOutputFields(LayerParams firstLayer, LayerParams secondLayer,
            ISpatialReference spatialReference)
        {
            // Capacity is two slots for OID and shape, plus each requested field, plus one per
            // enabled ID field; 3 and 2 fields with both IDs on gives 2+3+2+1+1 = 9. Skipped names
            // or a missing shape field leave slots unused.
            var fieldCount = 2 + firstLayer.Fields.Count + secondLayer.Fields.Count +
                             (firstLayer.IdField.Add ? 1 : 0) +
                             (secondLayer.IdField.Add ? 1 : 0);

            var outputFields = new OutputFields(fieldCount);

            var firstFeatureClass = GeoHelpers.GetFeatureClass((ILayer) firstLayer.Layer);
            var firstFields = firstFeatureClass.Fields;
            // When the workspace offers no ISQLSyntax, this is null and field names are copied
            // unchanged.
            var firstSyntax = ((IDataset) firstFeatureClass).Workspace as ISQLSyntax;
            var firstShapeIndex = firstFields.FindFieldByType(esriFieldType.esriFieldTypeGeometry, 0);
            var firstOidIndex = firstFields.FindFieldByType(esriFieldType.esriFieldTypeOID, 0);

            IFieldEdit field;
            // The first layer's OID field is cloned when present; otherwise a new OID field is
            // made, and its name resource depends on whether a shape field exists.
            if (firstOidIndex >= 0)
            {
                field = (IFieldEdit) ((IClone) firstFields.Field[firstOidIndex]).Clone();
            }
            else
            {
                field = new FieldClass
                {
                    Name = firstShapeIndex < 0
                        ? Resource.IdentityJoinFailedFID1Field
                        : Resource.IdentityJoinFailedObjectIDField,
                    Type = esriFieldType.esriFieldTypeOID
                };
            }

            // Index -1 and a null source mark a field that is not taken from either input's
            // attributes.
            outputFields.Add(field, -1, null);

            if (firstShapeIndex >= 0)
            {
                // Cloning keeps the source schema untouched while the copy gets the output spatial
                // reference.
                field = (IFieldEdit) ((IClone) firstFields.Field[firstShapeIndex]).Clone();
                ((IGeometryDefEdit) field.GeometryDef).SpatialReference = spatialReference;
                field.Editable = true;
                outputFields.Add(field, -1, null);
            }

            // The first layer's fields and ID come before the second layer's; each field is stored
            // with its source index and input.
            AddFields(outputFields, firstLayer.Fields, firstFields, SwitchOption.Input1, firstSyntax);
            AddIdField(outputFields, firstLayer.IdField, firstOidIndex, SwitchOption.Input1, firstSyntax);

            var secondFeatureClass = GeoHelpers.GetFeatureClass((ILayer) secondLayer.Layer);
            var secondFields = secondFeatureClass.Fields;
            var secondSyntax = ((IDataset) secondFeatureClass).Workspace as ISQLSyntax;

            AddFields(outputFields, secondLayer.Fields, secondFields, SwitchOption.Input2, secondSyntax);

            // The second layer's OID index is only used for its ID field; the second layer adds no
            // OID or shape field.
            var secondOidIndex = secondFields.FindFieldByType(esriFieldType.esriFieldTypeOID, 0);

            AddIdField(outputFields, secondLayer.IdField, secondOidIndex, SwitchOption.Input2, secondSyntax);

            return outputFields;
        }

        private static void AddFields(OutputFields outputFields, IEnumerable<string> fieldNames, IFields fields,
            SwitchOption source, ISQLSyntax syntax)
        {
            foreach (string fieldName in fieldNames)
            {
                var fieldIndex = fields.FindField(fieldName);
                // Requested names absent from the source schema are skipped silently.
                if (fieldIndex < 0) continue;

                var field = CloneFieldForOutput(fields.Field[fieldIndex], syntax);
                field.Editable = true;
                // Every copied attribute field is made editable and nullable, whatever the source
                // settings.
                field.IsNullable = true;

                outputFields.Add(field, fieldIndex, source);
            }
        }

        private static void AddIdField(OutputFields outputFields, IdField idField, int sourceIndex,
            SwitchOption source, ISQLSyntax syntax)
        {
            // When requested, the ID field is a nullable integer named from idField.Name, recorded
            // with the source OID index, which is -1 if the layer has no OID field.
            if (!idField.Add) return;

            IFieldEdit field = new FieldClass
            {
                AliasName = idField.Name,
                IsNullable = true,
                Name = GetOutputFieldName(syntax, idField.Name),
                Type = esriFieldType.esriFieldTypeInteger,
                Editable = true
            };

            outputFields.Add(field, sourceIndex, source);
        }

        public static IFieldEdit CloneFieldForOutput(IField sourceField, ISQLSyntax syntax)
        {
            // OID fields become integer fields named OID_orig and GlobalID fields become GUID
            // fields; other types keep their type, length, precision, scale and default. Required
            // is always cleared.
            IFieldEdit field = new FieldClass
            {
                IsNullable = sourceField.IsNullable,
                Precision = sourceField.Precision,
                Editable = true,
                Name = sourceField.Type == esriFieldType.esriFieldTypeOID
                    ? "OID_orig"
                    : GetOutputFieldName(syntax, sourceField.Name),
                Scale = sourceField.Scale,
                Required = false,
                Length = sourceField.Length,
                DefaultValue = sourceField.DefaultValue,
                Type = sourceField.Type == esriFieldType.esriFieldTypeOID
                    ? esriFieldType.esriFieldTypeInteger
                    : sourceField.Type == esriFieldType.esriFieldTypeGlobalID
                        ? esriFieldType.esriFieldTypeGUID
                        : sourceField.Type
            };
            // Raster fields also need the source raster definition, which the initializer above
            // does not set.
            if (field.Type == esriFieldType.esriFieldTypeRaster)
                ((IFieldEdit2) field).RasterDef = ((IFieldEdit2) sourceField).RasterDef;

            return field;
        }

        private static string GetOutputFieldName(ISQLSyntax syntax, string fieldName)
        {
            if (syntax == null) return fieldName;

            string databaseName;
            string ownerName;
            string tableName;
            string columnName;
            syntax.ParseColumnName(fieldName, out databaseName, out ownerName, out tableName, out columnName);
            // A name that is already a bare column name is returned as is; a qualified name is
            // rebuilt from only its table and column parts, dropping database and owner.
            if (string.Equals(fieldName, columnName, StringComparison.InvariantCultureIgnoreCase))
                return fieldName;

            return syntax.QualifyColumnName(tableName, columnName);
        }

        /// <summary>
        /// Fields are renamed in place through IFieldEdit, and the ref lets CorrectFieldsByChecker
        /// update the collection. At most two messages come back: one for rule-based renames and
        /// one for the checker.
        /// </summary>
        public static List<string> ValidateFieldNames(IWorkspace workspace, GxTableType tableType, ref IFields fields)
        {
            var messages = new List<string>(2);
            var corrections = new System.Text.StringBuilder();

            foreach (
                var field in
                    fields.AsEnumerable()
                        .Where(
                            f =>
                                f.Type != esriFieldType.esriFieldTypeOID &&
                                f.Type != esriFieldType.esriFieldTypeGeometry))
            {
                var fieldName = field.Name;

                switch (tableType)
                {
                    case GxTableType.ShapeFile:
                    {
                        // Shapefile names of ten characters or fewer pass; longer ones are
                        // shortened.
                        if (fieldName.Length <= 10) break;

                        var shortName = fieldName.CutFieldNameForShapefile();
                        // A shortened name equal to the original, ignoring case, is left without a
                        // rename or message.
                        if (string.Equals(fieldName, shortName, StringComparison.InvariantCultureIgnoreCase)) continue;

                        corrections.AppendLine(string.Format(Resource.IdentityBadFieldMessage, fieldName,
                            Resource.ImportFromKmlFieldNameErrorTooLong));

                        ((IFieldEdit) field).Name = shortName;
                        corrections.AppendLine(string.Format(Resource.IdentityCorrectedFieldMessage, shortName));
                        continue;
                    }
                    case GxTableType.PersonalGdb:
                    case GxTableType.FileGdb:
                    case GxTableType.Sde:
                    {
                        // SDE names are checked by the SDE rule and personal or file geodatabase
                        // names by the local rule; a name that fails gets a generated unique name.
                        var isLocalGdb = tableType == GxTableType.PersonalGdb || tableType == GxTableType.FileGdb;

                        if ((tableType == GxTableType.Sde && fieldName.IsSdeFieldNameValid()) ||
                            (isLocalGdb && fieldName.IsLocalGdbFieldNameValid())) continue;

                        var uniqueName = fieldName.GenerateUniqueFieldName(null);

                        // The reserved-word message is used for any name that fails the check.
                        corrections.AppendLine(string.Format(Resource.IdentityBadFieldMessage, fieldName,
                            string.Format(Resource.ImportFromKmlFieldNameErrorReservedWord, fieldName)));

                        ((IFieldEdit) field).Name = uniqueName;
                        corrections.AppendLine(string.Format(Resource.IdentityCorrectedFieldMessage, uniqueName));
                        continue;
                    }
                }
            }

            // All collected corrections go into one message under a shared header.
            if (corrections.Length > 0)
                messages.Add(Resource.IdentityFieldsNamesChanged + Environment.NewLine + corrections);
            string checkerMessage;
            // The checker runs after the manual renames, so it sees the corrected names.
            DatasetUtils.CorrectFieldsByChecker(workspace, ref fields, out checkerMessage);
            if (!string.IsNullOrEmpty(checkerMessage))
                messages.Add(Resource.IdentityFieldsNamesChanged + Environment.NewLine + checkerMessage);

            return messages;
        }
    }
}
