/*
 * Extension helpers for ArcObjects field collections that do four jobs: they enumerate fields,
 * optionally in a layer's display order with their field infos; they copy a field set into a new
 * IFields suited to a target table type; they translate field-index mappings between two field
 * sets; and they check names and types against per-format rules. The enumerator classes are lazy
 * iterators, so their null checks and source reads happen only when enumeration starts.
 * CloneFields, CloneFieldsEx and CloneOidShapeFields build the output fields and can record, for
 * each output field, the source index it came from. UpdateFieldMapping and its variants then
 * recompose such lists against another field set. The reserved-name lists are built on first use
 * and cached in static fields, and GenerateUniqueFieldName supplies the replacement names used by
 * the clone and validation paths.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.Properties;
using IxdaVan;
#endregion

namespace SoldeVik.Utils.AL
{
    /// <summary>
    /// Static holder for all the extension methods; its only state is the lazily filled name lists
    /// and the compatibility table, and the shown code never changes either once it is set.
    /// </summary>
    public static class FieldExtensionMethods {
        #region Constants
        internal const string ShapeFieldName = "SHAPE";
        internal const string ObjectIdFieldName = "OBJECTID";
        /// <summary>
        /// Backing fields for the reserved-name properties below; each stays null until its
        /// property is first read and then keeps the list built at that time.
        /// </summary>
        private static ReadOnlyCollection<string> _sdeReservedFieldNames;
        private static ReadOnlyCollection<string> _shapefileReservedFieldNames;
        private static ReadOnlyCollection<string> _localGdbReservedFieldNames;
        private static ReadOnlyCollection<string> _shapeRelatedFieldNames;
        /// <summary>
        /// The outer key is the expected (target) type and the inner key is the actual (source)
        /// type, as CheckTypeCompatibility reads them; for example, an expected Double with an
        /// actual Integer yields DecreasePrecision. Only five expected types have entries, so any
        /// other expected type that differs from the actual one is reported as None.
        /// </summary>
        static readonly IDictionary<esriFieldType, IDictionary<esriFieldType, FieldTypeCompatibility>> compatibilityMap
            = new Dictionary<esriFieldType, IDictionary<esriFieldType, FieldTypeCompatibility>> {
                {
                    esriFieldType.esriFieldTypeSmallInteger,
                    new Dictionary<esriFieldType, FieldTypeCompatibility> {
                        { esriFieldType.esriFieldTypeInteger, FieldTypeCompatibility.Full },
                        { esriFieldType.esriFieldTypeSingle, FieldTypeCompatibility.Full },
                        { esriFieldType.esriFieldTypeDouble, FieldTypeCompatibility.Full },
                        { esriFieldType.esriFieldTypeString, FieldTypeCompatibility.ToString }
                    }
                },
                {
                    esriFieldType.esriFieldTypeInteger,
                    new Dictionary<esriFieldType, FieldTypeCompatibility> {
                        { esriFieldType.esriFieldTypeSmallInteger, FieldTypeCompatibility.DecreasePrecision },
                        { esriFieldType.esriFieldTypeSingle, FieldTypeCompatibility.Full },
                        { esriFieldType.esriFieldTypeDouble, FieldTypeCompatibility.Full },
                        { esriFieldType.esriFieldTypeString, FieldTypeCompatibility.ToString }
                    }
                },
                {
                    esriFieldType.esriFieldTypeSingle,
                    new Dictionary<esriFieldType, FieldTypeCompatibility> {
                        { esriFieldType.esriFieldTypeSmallInteger, FieldTypeCompatibility.DecreasePrecision },
                        { esriFieldType.esriFieldTypeInteger, FieldTypeCompatibility.DecreasePrecision },
                        { esriFieldType.esriFieldTypeDouble, FieldTypeCompatibility.Full },
                        { esriFieldType.esriFieldTypeString, FieldTypeCompatibility.ToString }
                    }
                },
                {
                    esriFieldType.esriFieldTypeDouble,
                    new Dictionary<esriFieldType, FieldTypeCompatibility> {
                        { esriFieldType.esriFieldTypeSmallInteger, FieldTypeCompatibility.DecreasePrecision },
                        { esriFieldType.esriFieldTypeInteger, FieldTypeCompatibility.DecreasePrecision },
                        { esriFieldType.esriFieldTypeSingle, FieldTypeCompatibility.DecreasePrecision },
                        { esriFieldType.esriFieldTypeString, FieldTypeCompatibility.ToString }
                    }
                },
                {
                    esriFieldType.esriFieldTypeOID,
                    new Dictionary<esriFieldType, FieldTypeCompatibility> {
                        { esriFieldType.esriFieldTypeSmallInteger, FieldTypeCompatibility.DecreasePrecision },
                        { esriFieldType.esriFieldTypeInteger, FieldTypeCompatibility.Full },
                        { esriFieldType.esriFieldTypeSingle, FieldTypeCompatibility.Full },
                        { esriFieldType.esriFieldTypeDouble, FieldTypeCompatibility.Full },
                        { esriFieldType.esriFieldTypeString, FieldTypeCompatibility.ToString }
                    }
                }
            };

            #endregion

        #region Nested Classes

        /// <summary>
        /// Represents an enumerable sequence of fields with corresponding info items from the attribute table or from the layer fields.
        /// </summary>
        private sealed class FieldDescriptionEnumerator : IEnumerable<IFieldDescription>
        {
            #region Fields

            /// <summary>
            /// The class whose fields are enumerated; GetEnumerator also tests it for
            /// IOrderedLayerFields, then ILayerFields, then ITableFields.
            /// </summary>
            private readonly IClass Source;

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="FieldDescriptionEnumerator"/> class with the specified class.
            /// </summary>
            /// <param name="class">The attribute table with ordered fields.</param>
            public FieldDescriptionEnumerator(IClass @class)
            {
                this.Source = @class;
            }

            #endregion

            #region Methods

            /// <summary>
            /// Returns an enumerator that iterates through all fields with their corresponding info items from the attribute table or the layer.
            /// </summary>
            public IEnumerator<IFieldDescription> GetEnumerator()
            {
                // Because this is an iterator, the null check runs on the first MoveNext, not when
                // GetOrderedFields is called.
                if (this.Source == null) { throw new ArgumentNullException(StringLookup.blr("", 59766)); }

                // When the source exposes an ordered field-info set, that set's order drives the
                // enumeration instead of the physical field order.
                IFieldInfoSet fieldInfos = null;
                var orderedLayerFields = this.Source as IOrderedLayerFields;
                if (orderedLayerFields != null)
                {
                    fieldInfos = orderedLayerFields.FieldInfos;
                }

                // ILayerFields wins over ITableFields when the source implements both, because
                // this branch ends with yield break.
                if (this.Source is ILayerFields)
                {
                    var layerFields = (ILayerFields) this.Source;
                    if (fieldInfos != null)
                    {
                        for (int fieldIndex = 0, fieldCount = fieldInfos.Count; fieldIndex < fieldCount; fieldIndex++)
                        {
                            var fieldName = fieldInfos.get_FieldName(fieldIndex);
                            // The stored index is the field's position in the layer's own field
                            // collection, not the loop counter; info names that the layer does not
                            // have are skipped, so the sequence can be shorter than the info set.
                            var index = layerFields.FindField(fieldName);
                            if (index < 0) { continue; }
                            yield return new FieldDescription(layerFields.get_Field(index),
                                fieldInfos.Find(fieldName), index);
                        }
                    }
                    else
                    {
                        // Without ordered infos, fields come in physical order, each paired with
                        // the layer's field info at the same index.
                        for (int fieldIndex = 0, fieldCount = layerFields.FieldCount; fieldIndex < fieldCount; fieldIndex++)
                        {
                            // Here the loop counter and the physical index are the same, so the
                            // description's index equals its position in the sequence.
                            yield return new FieldDescription(
                                layerFields.get_Field(fieldIndex),
                                layerFields.get_FieldInfo(fieldIndex), fieldIndex);
                        }
                    }
                    yield break;
                }

                // The same two paths as the layer branch, but fields and infos are read through
                // the table-fields interface.
                if (this.Source is ITableFields)
                {
                    var fields = (ITableFields) this.Source;
                    if (fieldInfos != null)
                    {
                        for (int fieldIndex = 0, fieldCount = fieldInfos.Count; fieldIndex < fieldCount; fieldIndex++)
                        {
                            var fieldName = fieldInfos.get_FieldName(fieldIndex);
                            var index = fields.FindField(fieldName);
                            if (index < 0) { continue; }
                            // As in the layer branch, the index passed on is the physical one
                            // returned by FindField.
                            yield return new FieldDescription(fields.get_Field(index),
                                fieldInfos.Find(fieldName), index);
                        }
                    }
                    else
                    {
                        for (int fieldIndex = 0, fieldCount = fields.FieldCount; fieldIndex < fieldCount; fieldIndex++)
                        {
                            yield return new FieldDescription(fields.get_Field(fieldIndex),
                                fields.get_FieldInfo(fieldIndex), fieldIndex);
                        }
                    }
                    yield break;
                }

                // Plain class fallback: physical order and no field info, so every description
                // carries a null info item.
                for (int fieldIndex = 0, fieldCount = this.Source.Fields.FieldCount; fieldIndex < fieldCount; fieldIndex++)
                {
                    yield return new FieldDescription(this.Source.Fields.get_Field(fieldIndex), null, fieldIndex);
                }
            }

            /// <summary>
            /// Returns an enumerator that iterates through all fields with their corresponding info items from the attribute table or the layer.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }
            #endregion
        }

        /// <summary>
        /// Represents an enumerable sequence of fields from the attribute table.
        /// </summary>
        private sealed class AttributeFieldEnumerator : IEnumerable<IField>
        {
            #region Fields

            /// <summary>
            /// The attribute-table source; its ordered, layer and table interfaces are tested in
            /// the same order as in FieldDescriptionEnumerator.
            /// </summary>
            private readonly IAttributeTable Source;
            

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="AttributeFieldEnumerator"/> class with the specified attribute table.
            /// </summary>
            /// <param name="attributeTable">The attribute table with ordered fields.</param>
            public AttributeFieldEnumerator(IAttributeTable attributeTable)
            {
                this.Source = attributeTable;
            }

            #endregion

            #region Methods

            /// <summary>
            /// Returns an enumerator that iterates through all fields in the attribute table.
            /// </summary>
            public IEnumerator<IField> GetEnumerator()
            {
                // Unlike FieldDescriptionEnumerator, a null source or a null underlying attribute
                // table yields an empty sequence instead of throwing.
                if (this.Source == null || this.Source.AttributeTable == null) { yield break; }
                IFieldInfoSet fieldInfos = null;
                var orderedLayerFields = this.Source as IOrderedLayerFields;
                if (orderedLayerFields != null)
                {
                    fieldInfos = orderedLayerFields.FieldInfos;
                }

                if (this.Source is ILayerFields)
                {
                    var layerFields = (ILayerFields) this.Source;
                    if (fieldInfos != null)
                    {
                        for (int fieldIndex = 0, fieldCount = fieldInfos.Count; fieldIndex < fieldCount; fieldIndex++)
                        {
                            var fieldName = fieldInfos.get_FieldName(fieldIndex);
                            // Names in the info set that the layer lacks are skipped, and fields
                            // come out in the info set's order.
                            var index = layerFields.FindField(fieldName);
                            if (index < 0) { continue; }
                            yield return layerFields.get_Field(index);
                        }
                    }
                    else
                    {
                        for (int fieldIndex = 0, fieldCount = layerFields.FieldCount; fieldIndex < fieldCount; fieldIndex++)
                        {
                            yield return layerFields.get_Field(fieldIndex);
                        }
                    }
                    yield break;
                }

                if (this.Source is ITableFields)
                {
                    var fields = (ITableFields)this.Source;
                    if (fieldInfos != null)
                    {
                        for (int fieldIndex = 0, fieldCount = fieldInfos.Count; fieldIndex < fieldCount; fieldIndex++)
                        {
                            var fieldName = fieldInfos.get_FieldName(fieldIndex);
                            var index = fields.FindField(fieldName);
                            if (index < 0) { continue; }
                            yield return fields.get_Field(index);
                        }
                    }
                    else
                    {
                        for (int fieldIndex = 0, fieldCount = fields.FieldCount; fieldIndex < fieldCount; fieldIndex++)
                        {
                            yield return fields.get_Field(fieldIndex);
                        }
                    }
                    yield break;
                }

                // The fallback delegates to the GetFields extension, which reads the fields of the
                // underlying attribute table in physical order.
                foreach (var field in this.Source.GetFields())
                {
                    yield return field;
                }
            }

            /// <summary>
            /// Returns an enumerator that iterates through all fields in the attribute table.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }

            #endregion
        }

        /// <summary>
        /// Represents an enumerable sequence of IField objects.
        /// </summary>
        private sealed class FieldsEnumerator : IEnumerable<IField>
        {
            #region Fields

            /// <summary>
            /// The wrapped collection; it may be null, which gives an empty sequence.
            /// </summary>
            private readonly IFields Source;

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="FieldsEnumerator"/> class with the specified <see cref="IFields"/> object.
            /// </summary>
            /// <param name="fields">The <see cref="IFields"/> object.</param>
            public FieldsEnumerator(IFields fields)
            {
                this.Source = fields;
            }

            #endregion

            #region Methods

            /// <summary>
            /// Returns an enumerator that iterates through all fields in the sequence.
            /// </summary>
            public IEnumerator<IField> GetEnumerator()
            {
                if (this.Source == null) { yield break; }
                // FieldCount is read once when enumeration starts, so fields added to Source
                // during enumeration are not visited.
                for (int fieldIndex = 0, fieldCount = this.Source.FieldCount; fieldIndex < fieldCount; fieldIndex++)
                {
                    yield return this.Source.get_Field(fieldIndex);
                }
            }

            /// <summary>
            /// Returns an enumerator that iterates through all fields in the sequence.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return this.GetEnumerator(); }

            #endregion
        }

        #endregion

        #region Extension methods

        /// <summary>
        /// Gets an <see cref="IEnumerable{T}"/> of fields with corresponding info items from the original fields order.
        /// </summary>
        /// <param name="class">The attribute table.</param>
        /// <returns>The <see cref="IEnumerable{T}"/> of fields with corresponding info items from the original fields order.</returns>
        public static IEnumerable<IFieldDescription> GetOrderedFields(this IClass @class)
        {
            // The enumerator is lazy: nothing is read from the class and no null check happens
            // until the result is enumerated.
            return new FieldDescriptionEnumerator(@class);
        }

        /// <summary>
        /// Gets an <see cref="IEnumerable{T}"/> of fields from the original fields order.
        /// </summary>
        /// <param name="attributeTable">The attribute table.</param>
        /// <returns>The <see cref="IEnumerable{T}"/> of fields from the original fields order.</returns>
        public static IEnumerable<IField> GetOrderedFields(this IAttributeTable attributeTable)
        {
            // A null table is accepted here; enumerating the result then yields nothing.
            return new AttributeFieldEnumerator(attributeTable);
        }

        /// <summary>
        /// Gets all fields from the attribute table of the specified <see cref="IAttributeTable" /> object.
        /// </summary>
        /// <param name="table">The <see cref="IAttributeTable" /> object.</param>
        /// <returns>The <see cref="IEnumerable{T}" /> of <see cref="IField" /> objects.</returns>
        public static IEnumerable<IField> GetFields(this IAttributeTable table)
        {
            // Both a null wrapper and a wrapper without an attribute table give an empty sequence
            // rather than an exception.
            if (table == null ||
                table.AttributeTable == null) { return Enumerable.Empty<IField>(); }
            return table.AttributeTable.GetFields();
        }

        /// <summary>
        /// Gets all fields of the specified class.
        /// </summary>
        /// <param name="class">The class that exposes the data model structure.</param>
        /// <returns>The <see cref="IEnumerable{T}" /> of <see cref="IField" /> objects.</returns>
        public static IEnumerable<IField> GetFields(this IClass @class)
        {
            if (@class == null ||
                @class.Fields == null) { return Enumerable.Empty<IField>(); }
            return @class.Fields.AsEnumerable();
        }

        /// <summary>
        /// Casts the specified <see cref="IFields" /> object to generic <see cref="IEnumerable{T}" /> object.
        /// </summary>
        /// <param name="fields">The <see cref="IFields" /> object.</param>
        public static IEnumerable<IField> AsEnumerable(this IFields fields)
        {
            // Only the reference is stored; the fields are read from the live collection each time
            // the result is enumerated.
            return new FieldsEnumerator(fields);
        }

        /// <summary>
        /// Indicates if <see cref="ITable" /> has deletable fields.
        /// </summary>
        /// <param name="table">The <see cref="ITable" /> object.</param>
        public static bool HasDeletableFields(this ITable table)
        {
            // Deletable fields are counted first, and then the workspace type can override or
            // tighten the answer.
            if (table == null) { throw new ArgumentNullException(StringLookup.blr("", 60046)); }

            var fields = table.Fields;
            // A table with no fields, or a null fields collection, reports false.
            if (fields == null || fields.FieldCount <= 0) { return false; }

            var deletableCount = 0;
            for (int i = 0, count = fields.FieldCount; i < count; i++)
            {
                var field = fields.get_Field(i);
                if (field == null) { continue; }
                if (field.IsDeletable()) { deletableCount++; }
            }

            // Tables that are not datasets, or that have no workspace, are judged only on whether
            // at least one field is deletable.
            var dataset = table as IDataset;
            if (dataset == null) { return deletableCount > 0; }

            var workspace = dataset.Workspace;
            if (workspace == null) { return deletableCount > 0; }
            bool canDeleteField;
            // When the workspace query succeeds and reports that fields cannot be deleted, the
            // answer is false whatever the count; when the query gives no answer, the type checks
            // below decide.
            if (WorkspaceExtensions.TryGetCanDeleteField(workspace, out canDeleteField) && !canDeleteField)
            {
                return false;
            }

            // For a shapefile workspace one deletable field is not enough: the count must be at
            // least two, so a table with exactly one deletable field reports false.
            if (TableUtils.IsWorkspaceTypeEqual(workspace, typeof(ShapefileWorkspaceFactoryClass).GUID))
            {
                return deletableCount > 1;
            }

            // CAD, plug-in, SDC and StreetMap workspaces always report false, whatever the count.
            if (TableUtils.IsWorkspaceTypeEqual(workspace, typeof(CadWorkspaceFactoryClass).GUID)) { return false; }

            if (TableUtils.IsWorkspaceTypeEqual(workspace, typeof(PlugInWorkspaceFactoryClass).GUID))
            {
                return false;
            }

            if (TableUtils.IsWorkspaceTypeEqual(workspace, typeof(SDCWorkspaceFactoryClass).GUID))
            {
                return false;
            }

            if (TableUtils.IsWorkspaceTypeEqual(workspace, typeof(StreetMapWorkspaceFactoryClass).GUID))
            {
                return false;
            }

            // Any other workspace type reports true as soon as a single field is deletable.
            return deletableCount > 0;
        }

        /// <summary>
        /// Indicates if the field can be deleted from the attribute table.
        /// Deletable field cannot be a required field, ObjectID or geometry field.
        /// </summary>
        /// <param name="field">The field.</param>
        public static bool IsDeletable(this IField field)
        {
            if (field == null) throw new ArgumentNullException(StringLookup.blr("", 57620));
            // OID and geometry fields are never deletable; any other field is deletable exactly
            // when it is not required.
            if (field.Type == esriFieldType.esriFieldTypeOID ||
                field.Type == esriFieldType.esriFieldTypeGeometry) { return false; }
            return !field.Required;
        }

        /// <summary>
        /// Indicates if the field can be used to sort a table.
        /// </summary>
        /// <param name="field">The field.</param>
        public static bool IsSortable(this IField field)
        {
            if (field == null) { throw new ArgumentNullException(StringLookup.blr("", 57620)); }
            // Delegates to the type overload, so sortability depends only on the field type.
            return IsSortable(field.Type);
        }

        /// <summary>
        /// Indicates if the field can be used to sort a table.
        /// </summary>
        /// <param name="esriFieldType">The field type.</param>
        public static bool IsSortable(this esriFieldType esriFieldType)
        {
            // Text, the four numeric types, dates and ObjectID sort; geometry, blob, raster, GUID,
            // GlobalID, XML and any other type do not.
            switch (esriFieldType)
            {
                case esriFieldType.esriFieldTypeString:
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeDouble:
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDate:
                case esriFieldType.esriFieldTypeOID:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Clones the specfied source <see cref="IFields" /> interface, transforming them to deltable and editable fields.
        /// If the <paramref name="fieldMapping" /> is not <c>null</c> adds the index of each source field to this
        /// <see cref="IList{T}" /> object.
        /// If the method adds the OID field, its index will be -1.
        /// </summary>
        /// <param name="sourceFields">The <see cref="IFields" /> object.</param>
        /// <param name="outputTableType">Type of the output table.</param>
        /// <param name="outputShapeType">Type of the shape.</param>
        /// <param name="fieldMapping">The field mapping.</param>
        /// <param name="outputHasZ">If set to <c>true</c> the output has z.</param>
        /// <param name="indexes">The indexes.</param>
        /// <returns>Copy of the <see cref="IFields" /> interface.</returns>
        public static IFields CloneFields(this IFields sourceFields, GxTableType outputTableType, esriGeometryType outputShapeType, IList<int> fieldMapping, bool? outputHasZ = null, params int[] indexes)
        {
            // The mapping is cleared before the null check, so a null source still leaves the
            // caller's list empty.
            if (fieldMapping != null)
            {
                fieldMapping.Clear();
            }
            if (sourceFields == null) { return null; }

            IFieldEdit outputField;
            // Output order is fixed: ObjectID at index 0, the geometry field at index 1 when the
            // source has one, then the remaining selected fields.
            IFieldsEdit outputFields = new FieldsClass();

            // Only the first OID and the first geometry field are located; FindFieldIndexByType
            // returns -1 on an empty collection instead of throwing.
            var oidIndex = sourceFields.FindFieldIndexByType(esriFieldType.esriFieldTypeOID);
            var shapeIndex = sourceFields.FindFieldIndexByType(esriFieldType.esriFieldTypeGeometry);
            if (oidIndex < 0)
            {
                // With no source OID, a new OID field is created, named OID for a plain table and
                // FID when a geometry field exists; its mapping entry becomes -1 because oidIndex
                // is -1.
                outputField = new FieldClass { Name = shapeIndex < 0 ? "OID" : "FID", Type = esriFieldType.esriFieldTypeOID};
            }
            else
            {
                outputField = (IFieldEdit)((IClone)sourceFields.get_Field(oidIndex)).Clone();
                // For an SDE target the cloned OID is renamed to the looked-up name, and the same
                // value is used as its alias.
                if (outputTableType == GxTableType.GxSDETableType)
                {
                    outputField.Name = StringLookup.blr("", 59232);
                    outputField.AliasName = StringLookup.blr("", 59232);
                }
            }
            outputFields.AddField(outputField);
            if (fieldMapping != null)
            {
                // Each mapping entry is the source index of the output field at the same position;
                // for a source of OBJECTID, SHAPE and NAME, a shapefile output gives the mapping
                // 0, 1, 2.
                fieldMapping.Add(oidIndex);
            }

            if (shapeIndex >= 0)
            {
                var shapeField = sourceFields.get_Field(shapeIndex);
                // The geometry definition is cloned separately, so changing its type or Z flag
                // below works on that separate definition object.
                var shapeDef = (IGeometryDef)((IClone)shapeField.GeometryDef).Clone();
                outputField = (IFieldEdit)((IClone)shapeField).Clone();
                // Editable is set and then read back; if the clone did not take the value, a new
                // geometry field is built from the source's properties with the cloned definition.
                outputField.Editable = true;
                if (!outputField.Editable)
                {
                    outputField = new FieldClass
                    {
                        Name = shapeField.Name,
                        AliasName = shapeField.AliasName,
                        DefaultValue = shapeField.DefaultValue,
                        Domain = shapeField.Domain,
                        DomainFixed = shapeField.DomainFixed,
                        IsNullable = shapeField.IsNullable,
                        Required = shapeField.Required,
                        Type = esriFieldType.esriFieldTypeGeometry,
                        GeometryDef = shapeDef
                    };
                }

                if (shapeDef != null)
                {
                    var shapeDefEdit = (IGeometryDefEdit)shapeDef;
                    // The geometry type is replaced only by a defined enum value other than Null,
                    // so passing esriGeometryNull keeps the source's type; HasZ changes only when
                    // outputHasZ has a value.
                    if (Enum.IsDefined(typeof(esriGeometryType), outputShapeType)
                          && outputShapeType != esriGeometryType.esriGeometryNull)
                    {
                        shapeDefEdit.GeometryType = outputShapeType;
                    }
                    if (outputHasZ != null)
                    {
                        shapeDefEdit.HasZ = outputHasZ.Value;
                    }
                    outputField.GeometryDef = shapeDef;
                }
                outputFields.AddField(outputField);
                if (fieldMapping != null)
                {
                    fieldMapping.Add(shapeIndex);
                }
            }

            // With no explicit indexes every source field is considered, in source order; explicit
            // indexes set both the selection and the output order of the attribute fields.
            if (indexes == null || indexes.Length == 0)
            {
                indexes = Enumerable.Range(0, sourceFields.FieldCount).ToArray();
            }

            foreach (var index in indexes)
            {
                // Every OID and geometry field is skipped here, including any beyond the first,
                // because the first of each was already added above.
                var sourceField = sourceFields.get_Field(index);
                // already processed fields
                if (sourceField == null ||
                    sourceField.Type == esriFieldType.esriFieldTypeOID ||
                    sourceField.Type == esriFieldType.esriFieldTypeGeometry) { continue; }

                // The field is cloned, so the renaming and flag changes below are made on the
                // copy.
                outputField = (IFieldEdit) ((IClone) sourceField).Clone();
                var fieldName = sourceField.Name;

                // SHP with 255 fields
                if (outputTableType == GxTableType.GxShapefileTableType)
                {
                    // Shapefile output drops blob, raster, GUID, GlobalID and XML fields without
                    // adding a mapping entry.
                    if (sourceField.Type == esriFieldType.esriFieldTypeBlob ||
                        sourceField.Type == esriFieldType.esriFieldTypeRaster ||
                        sourceField.Type == esriFieldType.esriFieldTypeGUID ||
                        sourceField.Type == esriFieldType.esriFieldTypeGlobalID ||
                        sourceField.Type == esriFieldType.esriFieldTypeXML)
                    {
                        continue;
                    }

                    // The limit counts the OID and geometry fields already added; once the output
                    // holds 255 fields the method returns at once, and any later selected fields
                    // are left out.
                    if (outputFields.FieldCount == 255)
                    {
                        return outputFields;
                    }
                }
                else if (outputTableType == GxTableType.GxPGDBTableType 
                    || outputTableType == GxTableType.GxFGDBTableType)
                {
                    // Local geodatabase output skips fields whose names are in the shape-related
                    // list when the source has geometry; names on the local reserved list get a
                    // unique replacement.
                    if (shapeIndex >= 0 && IsShapeRelatedField(fieldName)) { continue; }
                    if (LocalGdbReservedFieldNames.Contains(fieldName, StringComparer.OrdinalIgnoreCase))
                    {
                        // Uniqueness is checked against the source fields, not against the output
                        // being built, and the original alias is assigned again after the rename.
                        var newName = GenerateUniqueFieldName(fieldName, sourceFields);
                        outputField.Name = newName;
                        outputField.AliasName = sourceField.AliasName;
                    }
                }
                else if (outputTableType == GxTableType.GxSDETableType)
                {
                    // SDE output applies the same two rules, using the SDE reserved list.
                    if (shapeIndex >= 0 && IsShapeRelatedField(fieldName)) { continue; }
                    if (SdeReservedFieldNames.Contains(fieldName, StringComparer.OrdinalIgnoreCase))
                    {
                        var newName = GenerateUniqueFieldName(fieldName, sourceFields);
                        outputField.Name = newName;
                        outputField.AliasName = sourceField.AliasName;
                    }
                }

                // Copied attribute fields are always made optional and editable in the output.
                outputField.Required = false;
                outputField.Editable = true;

                // If the Editable setting did not take, a fresh editable, non-required field is
                // built by copying the source's name, length, precision, scale, default, alias,
                // nullability, model name and type.
                if (!outputField.Editable)
                {
                    // frequency table and others
                    outputField = new FieldClass
                    {
                        Name = sourceField.Name,
                        Editable = true,
                        Length = sourceField.Length,
                        DefaultValue = sourceField.DefaultValue,
                        Precision = sourceField.Precision,
                        AliasName = sourceField.AliasName,
                        Required = false,
                        IsNullable = sourceField.IsNullable,
                        Scale = sourceField.Scale,
                        ModelName = ((IModelInfo)sourceField).ModelName,
                        Type = sourceField.Type,
                    };

                }
                outputFields.AddField(outputField);
                // Skipped fields never reach this point, so the mapping stays aligned one to one
                // with the output fields.
                if (fieldMapping == null) { continue; }

                fieldMapping.Add(index);
            }

            return outputFields;
        }

        /// <summary>
        /// A variant of CloneFields that keeps the source order: OID and geometry fields stay where
        /// they fall in the selection instead of moving to the front, and only a missing OID is
        /// created, at index 0.
        /// </summary>
        public static IFields CloneFieldsEx(this IFields sourceFields, GxTableType outputTableType, esriGeometryType outputShapeType, IList<int> fieldMapping, bool? outputHasZ = null, params int[] indexes)
        {
            if (fieldMapping != null)
            {
                fieldMapping.Clear();
            }
            if (sourceFields == null) { return null; }

            IFieldsEdit outputFields = new FieldsClass();
            // oidIndex only decides whether an OID is created; shapeIndex only decides whether
            // shape-related names are skipped and whether a created OID is called FID.
            var oidIndex = sourceFields.FindFieldIndexByType(esriFieldType.esriFieldTypeOID);
            var shapeIndex = sourceFields.FindFieldIndexByType(esriFieldType.esriFieldTypeGeometry);

            // A missing OID is added first, named OID or FID as in CloneFields, with a -1 mapping
            // entry.
            if (oidIndex < 0)
            {
                var oidField = new FieldClass
                    {
                        Name = shapeIndex < 0 ? "OID" : "FID",
                        Type = esriFieldType.esriFieldTypeOID
                    };

                outputFields.AddField(oidField);
                if (fieldMapping != null)
                {
                    fieldMapping.Add(oidIndex);
                }
            }

            // Unlike CloneFields, an existing OID or geometry field is copied only if it is among
            // the selected indexes.
            if (indexes == null || indexes.Length == 0)
            {
                indexes = Enumerable.Range(0, sourceFields.FieldCount).ToArray();
            }
            
            foreach (var index in indexes)
            {
                var sourceField = sourceFields.get_Field(index);
                if (sourceField == null) { continue; }

                var fieldName = sourceField.Name;
                
                var fieldType = sourceField.Type;
                var outputField = (IFieldEdit) ((IClone) sourceField).Clone();
                // An existing OID keeps its source properties; only an SDE target renames it to
                // the looked-up name and alias.
                if (fieldType == esriFieldType.esriFieldTypeOID)
                {
                    if (outputTableType == GxTableType.GxSDETableType)
                    {
                        outputField.Name = StringLookup.blr("", 59232);
                        outputField.AliasName = StringLookup.blr("", 59232);
                    }
                }
                else if (fieldType == esriFieldType.esriFieldTypeGeometry)
                {
                    // The geometry field gets its own cloned definition; if Editable does not
                    // take, CloneField rebuilds the field with the source's Required flag, and the
                    // definition is attached afterwards because CloneField sets none.
                    var shapeDef = (IGeometryDef) ((IClone) sourceField.GeometryDef).Clone();
                    outputField.Editable = true;
                    if (!outputField.Editable)
                    {
                        outputField = sourceField.CloneField(sourceField.Required);
                        outputField.GeometryDef = shapeDef;
                    }

                    if (shapeDef != null)
                    {
                    var shapeDefEdit = (IGeometryDefEdit) shapeDef;
                    // Same rule as in CloneFields: only a defined type other than Null replaces
                    // the geometry type, and HasZ changes only when a value is given.
                    if (Enum.IsDefined(typeof (esriGeometryType), outputShapeType)
                        && outputShapeType != esriGeometryType.esriGeometryNull)
                    {
                        shapeDefEdit.GeometryType = outputShapeType;
                    }
                    if (outputHasZ != null)
                    {
                        shapeDefEdit.HasZ = outputHasZ.Value;
                    }
                    outputField.GeometryDef = shapeDef;
                    }
                }
                else
                {
                    // SHP with 255 fields
                    if (outputTableType == GxTableType.GxShapefileTableType)
                    {
                        // Other fields follow the same per-format rules as in CloneFields; the 255
                        // check runs only for these fields, but the count includes any OID and
                        // geometry field already added.
                        if (fieldType == esriFieldType.esriFieldTypeBlob ||
                            fieldType == esriFieldType.esriFieldTypeRaster ||
                            fieldType == esriFieldType.esriFieldTypeGUID ||
                            fieldType == esriFieldType.esriFieldTypeGlobalID ||
                            fieldType == esriFieldType.esriFieldTypeXML)
                        {
                            continue;
                        }

                        if (outputFields.FieldCount == 255)
                        {
                            return outputFields;
                        }
                    }
                    else if (outputTableType == GxTableType.GxPGDBTableType
                             || outputTableType == GxTableType.GxFGDBTableType)
                    {
                        if (shapeIndex >= 0 && IsShapeRelatedField(fieldName))
                        {
                            continue;
                        }
                        if (LocalGdbReservedFieldNames.Contains(fieldName, StringComparer.OrdinalIgnoreCase))
                        {
                            var newName = GenerateUniqueFieldName(fieldName, sourceFields);
                            outputField.Name = newName;
                            outputField.AliasName = sourceField.AliasName;
                        }
                    }
                    else if (outputTableType == GxTableType.GxSDETableType)
                    {
                        if (shapeIndex >= 0 && IsShapeRelatedField(fieldName))
                        {
                            continue;
                        }
                        if (SdeReservedFieldNames.Contains(fieldName, StringComparer.OrdinalIgnoreCase))
                        {
                            var newName = GenerateUniqueFieldName(fieldName, sourceFields);
                            outputField.Name = newName;
                            outputField.AliasName = sourceField.AliasName;
                        }
                    }

                    outputField.Required = false;
                    outputField.Editable = true;

                    // If Editable does not take, CloneField rebuilds the field as editable and not
                    // required, also copying its domain settings.
                    if (!outputField.Editable)
                    {
                        // frequency table and others
                        outputField = sourceField.CloneField();
                    }
                }

                outputFields.AddField(outputField);
                if (fieldMapping == null) { continue; }

                // Mapping entries are added only for fields actually appended, so entry n is the
                // source index of output field n.
                fieldMapping.Add(index);
            }

            return outputFields;
        }

        /// <summary>
        /// Builds a new field instead of cloning and copies the descriptive properties; Editable is
        /// set to true and Required comes from the argument. No GeometryDef is set, so callers
        /// attach one for geometry fields, and the cast to IModelInfo throws if the field does not
        /// implement it.
        /// </summary>
        private static IFieldEdit CloneField(this IField field, bool required = false)
        {
            return new FieldClass
                {
                    Name = field.Name,
                    Type = field.Type,
                    AliasName = field.AliasName,
                    DefaultValue = field.DefaultValue,
                    Editable = true,
                    IsNullable = field.IsNullable,
                    Length = field.Length,
                    Precision = field.Precision,
                    Scale = field.Scale,
                    Required = required,
                    Domain = field.Domain,
                    DomainFixed = field.DomainFixed,
                    ModelName = ((IModelInfo)field).ModelName
                };
        }

        /// <summary>
        /// Clones the OID and geometry fields of the specified source fields, transforming them to editable fields.
        /// </summary>
        /// <param name="sourceFields">The <see cref="IFields" /> object.</param>
        public static IFields CloneOidShapeFields(this IFields sourceFields, GxTableType outputTableType, esriGeometryType outputShapeType)
        {
            // Returns null for a null source; otherwise it produces at most two fields, the OID
            // and the first geometry field, with the same naming, renaming and editable handling
            // as CloneFields.
            if (sourceFields == null) { return null; }

            IFieldEdit outputField;
            IFieldsEdit outputFields = new FieldsClass();
            var oidIndex = sourceFields.FindFieldIndexByType(esriFieldType.esriFieldTypeOID);
            var shapeIndex = sourceFields.FindFieldIndexByType(esriFieldType.esriFieldTypeGeometry);
            if (oidIndex < 0)
            {
                outputField = new FieldClass();
                outputField.Name = shapeIndex < 0 ? "OID" : "FID";
                outputField.Type = esriFieldType.esriFieldTypeOID;
            }
            else
            {
                outputField = (IFieldEdit)((IClone)sourceFields.get_Field(oidIndex)).Clone();
                if (outputTableType == GxTableType.GxSDETableType)
                {
                    outputField.Name = StringLookup.blr("", 59232);
                    outputField.AliasName = StringLookup.blr("", 59232);
                }
            }
            outputFields.AddField(outputField);

            if (shapeIndex >= 0)
            {
                var shapeField = sourceFields.get_Field(shapeIndex);
                var shapeDef = (IGeometryDef)((IClone)shapeField.GeometryDef).Clone();
                outputField = (IFieldEdit)((IClone)shapeField).Clone();
                outputField.Editable = true;
                if (!outputField.Editable)
                {
                    outputField = new FieldClass
                    {
                        Name = shapeField.Name,
                        AliasName = shapeField.AliasName,
                        DefaultValue = shapeField.DefaultValue,
                        Domain = shapeField.Domain,
                        DomainFixed = shapeField.DomainFixed,
                        IsNullable = shapeField.IsNullable,
                        Required = shapeField.Required,
                        Type = esriFieldType.esriFieldTypeGeometry,
                        GeometryDef = shapeDef
                    };
                }

                // The geometry type is applied only for a defined type other than Null and a
                // non-null definition; HasZ is never changed here, and when the condition fails
                // the field keeps the definition it already has.
                if (Enum.IsDefined(typeof(esriGeometryType), outputShapeType) &&
                    outputShapeType != esriGeometryType.esriGeometryNull &&
                    shapeDef != null)
                {
                    ((IGeometryDefEdit)shapeDef).GeometryType = outputShapeType;
                    outputField.GeometryDef = shapeDef;
                }
                outputFields.AddField(outputField);
            }

            return outputFields;
        }

        /// <summary>
        /// Updates the index mapping of the <paramref name="sourceFields"/> list via <paramref name="targetFields"/> list.
        /// </summary>
        /// <param name="sourceFields">The source list.</param>
        /// <param name="targetFields">The difference list.</param>
        /// <param name="targetWorkspaceSyntax">Indicates the workspace SQL syntax.</param>
        /// <param name="fieldMapping">The <c>ref</c> to the field mapping list.</param>
        /// <exception cref="ArgumentNullException"><paramref name="sourceFields"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="targetFields"/> is <c>null</c>.</exception>
        /// <exception cref="InvalidCastException">Invalid <paramref name="targetWorkspaceSyntax"/>.</exception>
        public static void UpdateFieldMapping(IFields sourceFields, IFields targetFields, ISQLSyntax targetWorkspaceSyntax, ref IList<int> fieldMapping)
        {
            if (sourceFields == null) { throw new ArgumentNullException("sourceFields"); }
            if (targetFields == null) { throw new ArgumentNullException("targetFields"); }

            // A null list is replaced through the ref parameter, so the caller gets the new list;
            // a read-only list is rejected because it is refilled at the end.
            if (fieldMapping == null)
            {
                fieldMapping = new List<int>(targetFields.FieldCount);
            }
            else if (fieldMapping.IsReadOnly)
            {
                throw new ArgumentException(StringLookup.blr("", 61907), "fieldMapping");
            }

            // The new entries are collected separately because the loop keeps reading the old
            // mapping while building them.
            var fieldMappingClone = new List<int>(fieldMapping.Count);
            for (var i = 0; i < targetFields.FieldCount; i++)
            {
                // get target field
                var targetField = targetFields.get_Field(i);
                var targetFieldName = targetField.Name;
                int sourceFieldIndex;
                // A target OID is matched to the source's first OID by type, whatever its name;
                // FindFieldByType throws ArgumentOutOfRangeException when sourceFields is empty.
                if (targetField.Type == esriFieldType.esriFieldTypeOID)
                {
                    sourceFieldIndex = sourceFields.FindFieldByType(esriFieldType.esriFieldTypeOID);
                }
                else
                {
                    if (targetWorkspaceSyntax == null)
                    {
                        sourceFieldIndex = sourceFields.FindField(targetFieldName);
                    }
                    else
                    {
                        // With a SQL syntax, names are matched ignoring qualification; a
                        // COMException with this particular error code falls back to an exact
                        // FindField, and any other COM error propagates.
                        try
                        {
                            ((IFields2)sourceFields).FindFieldIgnoreQualification(targetWorkspaceSyntax, targetFieldName, out sourceFieldIndex);
                        }
                        catch (COMException comExc)
                        {
                            if (comExc.ErrorCode == -2147219886)
                            {
                                sourceFieldIndex = sourceFields.FindField(targetFieldName);
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                }

                // This step composes the mappings. With an old mapping, the found source index is
                // looked up in it: old entries -1, 0, 3 with source index 2 give 3, and source
                // index 5 gives -1. With an empty old mapping, the source index itself is stored.
                if (sourceFieldIndex >= 0)
                {
                    // source field found in the mapping, if not - do not map
                    fieldMappingClone.Add(fieldMapping.Count > 0
                        ? (sourceFieldIndex < fieldMapping.Count
                            ? fieldMapping[sourceFieldIndex]
                            : -1)
                        : sourceFieldIndex);
                }
                else
                {
                    // source field not found
                    fieldMappingClone.Add(-1);
                }
            }

            // Clearing and refilling keeps the same list instance, so other references to it see
            // the new mapping, with one entry per target field.
            fieldMapping.Clear();
            fieldMappingClone.ForEach(fieldMapping.Add);
        }

        /// <summary>
        /// Like UpdateFieldMapping, except that the list must be supplied and is never replaced,
        /// and geometry fields are also matched by type rather than by name.
        /// </summary>
        public static void UpdateFieldMappingEx(IFields sourceFields, IFields targetFields, ISQLSyntax targetWorkspaceSyntax, IList<int> fieldMapping)
        {
            if (sourceFields == null) { throw new ArgumentNullException("sourceFields"); }
            if (targetFields == null) { throw new ArgumentNullException("targetFields"); }
            if (fieldMapping == null) { throw new ArgumentNullException("fieldMapping"); }
            if (fieldMapping.IsReadOnly)
            {
                throw new ArgumentException(StringLookup.blr("", 61907), "fieldMapping");
            }

            // The old length is captured before the loop, and the lookups below read the old
            // entries, which stay untouched until the final refill.
            var oldMappingCount = fieldMapping.Count;
            var fieldMappingClone = new List<int>(targetFields.FieldCount);
            // The result gets one entry per target field, -1 where no source field matches.
            foreach (var targetField in targetFields.AsEnumerable())
            {
                var targetFieldName = targetField.Name;
                var targetFieldType = targetField.Type;
                var sourceFieldIndex = -1;
                switch (targetFieldType)
                {
                    case esriFieldType.esriFieldTypeOID:
                        sourceFieldIndex = sourceFields.FindFieldByType(esriFieldType.esriFieldTypeOID);
                        break;
                    case esriFieldType.esriFieldTypeGeometry:
                        sourceFieldIndex = sourceFields.FindFieldByType(esriFieldType.esriFieldTypeGeometry);
                        break;
                    default:
                        if (targetWorkspaceSyntax != null)
                        {
                            try
                            {
                                ((IFields2)sourceFields).FindFieldIgnoreQualification(targetWorkspaceSyntax, targetFieldName, out sourceFieldIndex);
                            }
                            catch (COMException comExc)
                            {
                                if (comExc.ErrorCode == -2147219886)
                                {
                                    sourceFieldIndex = sourceFields.FindField(targetFieldName);
                                }
                                else
                                {
                                    throw;
                                }
                            }
                        }
                        else
                        {
                            sourceFieldIndex = sourceFields.FindField(targetFieldName);
                        }
                        break;
                }

                var value = -1;
                // Same composition as in UpdateFieldMapping: the old entry at the source index, -1
                // past the end of the old list, or the plain source index when the old mapping was
                // empty.
                if (sourceFieldIndex >= 0)
                {
                    // source field found in the mapping, if not - do not map
                    value = oldMappingCount > 0
                        ? (sourceFieldIndex < oldMappingCount
                            ? fieldMapping[sourceFieldIndex]
                            : -1)
                        : sourceFieldIndex;
                }
                fieldMappingClone.Add(value);
            }
            fieldMapping.Clear();
            fieldMappingClone.ForEach(fieldMapping.Add);
        }

        /// <summary>
        /// Generic form of UpdateFieldMapping whose entries pair an index with a payload of type T.
        /// </summary>
        public static void UpdateFieldMapping<T>(IFields sourceFields, IFields targetFields, ISQLSyntax targetWorkspaceSyntax, ref IList<Tuple<int, T>> fieldMapping)
        {
            if (sourceFields == null) { throw new ArgumentNullException("sourceFields"); }
            if (targetFields == null) { throw new ArgumentNullException("targetFields"); }

            if (fieldMapping == null)
            {
                fieldMapping = new List<Tuple<int, T>>(targetFields.FieldCount);
            }
            else if (fieldMapping.IsReadOnly)
            {
                throw new ArgumentException(StringLookup.blr("", 61907), "fieldMapping");
            }

            var fieldMappingClone = new List<Tuple<int, T>>(fieldMapping.Count);
            for (var i = 0; i < targetFields.FieldCount; i++)
            {
                // get target field
                var targetField = targetFields.get_Field(i);
                var targetFieldName = targetField.Name;
                int sourceFieldIndex;
                if (targetField.Type == esriFieldType.esriFieldTypeOID)
                {
                    sourceFieldIndex = sourceFields.FindFieldByType(esriFieldType.esriFieldTypeOID);
                }
                else
                {
                    if (targetWorkspaceSyntax == null)
                    {
                        sourceFieldIndex = sourceFields.FindField(targetFieldName);
                    }
                    else
                    {
                        try
                        {
                            ((IFields2)sourceFields).FindFieldIgnoreQualification(targetWorkspaceSyntax, targetFieldName, out sourceFieldIndex);
                        }
                        catch (COMException comExc)
                        {
                            if (comExc.ErrorCode == -2147219886)
                            {
                                sourceFieldIndex = sourceFields.FindField(targetFieldName);
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                }

                // An existing entry is carried over whole, payload included; new or unmatched
                // entries pair the index, or -1, with default(T).
                if (sourceFieldIndex >= 0)
                {
                    // source field found in the mapping, if not - do not map
                    fieldMappingClone.Add(fieldMapping.Count > 0
                        ? (sourceFieldIndex < fieldMapping.Count
                            ? fieldMapping[sourceFieldIndex]
                            : Tuple.Create(-1, default(T)))
                        : Tuple.Create(sourceFieldIndex, default(T)));
                }
                else
                {
                    // source field not found
                    fieldMappingClone.Add(Tuple.Create(-1, default(T)));
                }
            }

            // The list is refilled in place, as in the non-generic overload.
            fieldMapping.Clear();
            fieldMappingClone.ForEach(fieldMapping.Add);
        }

        /// <summary>
        /// A generic method which enumerates <see cref="IFields"/> field and tries to find if the field type at the specified index is equal to the specified field type.
        /// </summary>
        /// <param name="fields">The source fields.</param>
        /// <param name="fieldType">Type of the field.</param>
        /// <param name="offset">The offset.</param>
        /// <exception cref="ArgumentNullException"><paramref name="fields"/> is <c>null</c>.</exception>
        /// <exception cref="InvalidEnumArgumentException">
        ///     <paramref name="fieldType" /> Undefined parameter value.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     <paramref name="offset" /> Index out of range.
        /// </exception>
        public static int FindFieldByType(this IFields fields, esriFieldType fieldType, int offset = 0)
        {
            if (fields == null) throw new ArgumentNullException(StringLookup.blr("", 59077));
            if (!Enum.IsDefined(typeof(esriFieldType), fieldType))
                throw new InvalidEnumArgumentException(StringLookup.blr("", 61022), (int)fieldType,
                                                       typeof(esriFieldType));

            // The offset must lie inside the collection, so an empty collection always throws
            // here, even with offset 0; code that must tolerate empty input uses
            // FindFieldIndexByType instead.
            if (offset < 0 || offset >= fields.FieldCount) throw new ArgumentOutOfRangeException(StringLookup.blr("", 61349));

            return FindFieldIndexByType(fields, fieldType, offset);
        }

        /// <summary>
        /// The impl.
        /// </summary>
        private static int FindFieldIndexByType(this IFields fields, esriFieldType fieldType, int offset = 0)
        {
            // The scan runs from offset to the end, reading FieldCount on each pass and skipping
            // null fields; it returns the first index with the type, or -1 when none matches.
            for (var j = offset; j < fields.FieldCount; j++)
            {
                var field = fields.get_Field(j);
                if (field == null) continue;
                if (field.Type == fieldType) return j;
            }
            
            return -1;
        }

        /// <summary>
        /// Generates the unique field name for specified fields.
        /// </summary>
        /// <param name="oldfieldName">The oldfield name.</param>
        /// <param name="fields">The fields.</param>
        /// <returns>The unique field name according to the specified <see cref="IFields" /> object.</returns>
        /// <exception cref="System.ArgumentNullException">oldfieldName</exception>
        public static string GenerateUniqueFieldName(string oldfieldName, IFields fields)
        {
            if (oldfieldName == null) { throw new ArgumentNullException("oldfieldName"); }

            var counter = 0;
            // Each candidate is the old name, then the looked-up separator string, then a counter
            // starting at 0; with null fields the first candidate is returned without any check.
            var resultName = oldfieldName + StringLookup.blr("", 63665) + counter;
            if (fields == null) { return resultName; }

            // On an exact, case-sensitive name match the counter goes up and the scan restarts
            // from the first field by setting i to -1; for example, if candidates ending in 0 and
            // 1 both exist, the result ends in 2. The loop ends only after a full pass finds no
            // match.
            for (var i = 0; i < fields.FieldCount; i++)
            {
                if (fields.get_Field(i).Name != resultName) { continue; }
                counter++;
                resultName = oldfieldName + StringLookup.blr("", 63665) + counter;
                i = -1;
            }
            return resultName;
        }

        #endregion
        /// <summary>
        /// Built on first read from six looked-up names and cached in the backing field, so later
        /// reads return the same instance.
        /// </summary>
        public static IReadOnlyList<string> ShapeRelatedFieldNames
        {
            get { return _shapeRelatedFieldNames ?? (_shapeRelatedFieldNames = new ReadOnlyCollection<string>(new[] { StringLookup.blr("", 57485), StringLookup.blr("", 62112), StringLookup.blr("", 60396), StringLookup.blr("", 63693), StringLookup.blr("", 58568), StringLookup.blr("", 58758) })); }
        }
        public static bool IsShapeRelatedField(string fieldName)
        {
            // The comparison ignores case; the clone methods use this check to drop these columns
            // when the source has geometry.
            return ShapeRelatedFieldNames.Contains(fieldName, StringComparer.OrdinalIgnoreCase);
        }

        public static IReadOnlyList<string> LocalGdbReservedFieldNames
        {
            // A one-entry list, built and cached in the same way as the other name lists.
            get { return _localGdbReservedFieldNames ?? (_localGdbReservedFieldNames = new ReadOnlyCollection<string>(new[] { StringLookup.blr("", 58776) })); }
        }

        /// <summary>
        /// Indicates that field is valid for FGDB and PGDB
        /// </summary>
        public static bool IsLocalGdbFieldNameValid(this string fieldName)
        {
            // A name is valid for a local geodatabase only when it is in neither the local
            // reserved list nor the shape-related list, compared without regard to case.
            return
                !LocalGdbReservedFieldNames.Contains(fieldName, StringComparer.OrdinalIgnoreCase) &&
                !ShapeRelatedFieldNames.Contains(fieldName, StringComparer.OrdinalIgnoreCase);
        }


        public static IReadOnlyList<string> SdeReservedFieldNames
        {
            get
            {
                // Fifteen names, the literal FID among them, built and cached on first read.
                return _sdeReservedFieldNames ?? (_sdeReservedFieldNames =
                                                  new ReadOnlyCollection<string>(new[]
                                                  {
                                                      "FID", StringLookup.blr("", 58776), StringLookup.blr("", 60566), StringLookup.blr("", 63504),
                                                      StringLookup.blr("", 62716),
                                                      StringLookup.blr("", 63505), StringLookup.blr("", 61052), StringLookup.blr("", 60730), StringLookup.blr("", 62395),
                                                      StringLookup.blr("", 58876),
                                                      StringLookup.blr("", 58829), StringLookup.blr("", 63018), StringLookup.blr("", 60351), StringLookup.blr("", 62890),
                                                      StringLookup.blr("", 62384)
                                                  }));
            }
        }

        public static IReadOnlyList<string> ShapefileReservedFieldNames
        {
            get
            {
                // Four names: the literals FID and OID plus two looked-up names.
                return _shapefileReservedFieldNames ?? (_shapefileReservedFieldNames =
                                                        new ReadOnlyCollection<string>(new[]
                                                                                           {
                                                                                               "FID",
                                                                                               StringLookup.blr("", 58776),
                                                                                               "OID",
                                                                                               StringLookup.blr("", 59232)
                                                                                           }));
            }
        }

        /// <summary>
        /// Indicates that field is valid for SHP
        /// </summary>
        public static bool IsShapefileFieldNameValid(string fieldName)
        {
            // Unlike the SDE and local checks, shape-related names pass here, and this method is
            // not an extension method.
            return !ShapefileReservedFieldNames.Contains(fieldName, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Indicates that field is valid for SDE
        /// </summary>
        public static bool IsSdeFieldNameValid(this string fieldName)
        {
            // Rejects any name in either the SDE reserved list or the shape-related list, ignoring
            // case.
            return
                !SdeReservedFieldNames.Contains(fieldName, StringComparer.OrdinalIgnoreCase) &&
                !ShapeRelatedFieldNames.Contains(fieldName, StringComparer.OrdinalIgnoreCase);
        }

        #region Methods
            
        public static void MakeSdeFieldsValid(this IFields fields)
        {
            if (fields == null) { throw new ArgumentNullException(StringLookup.blr("", 59077)); }
            // Renames in place every field the SDE check rejects; the other two wrappers do the
            // same with their own checks.
            MakeFieldsValid(fields, IsSdeFieldNameValid);
        }

        public static void MakeLocalGdbFieldsValid(this IFields fields)
        {
            if (fields == null) { throw new ArgumentNullException(StringLookup.blr("", 59077)); }
            MakeFieldsValid(fields, IsLocalGdbFieldNameValid);
        }

        public static void MakeShapefileFieldsValid(this IFields fields)
        {
            if (fields == null) { throw new ArgumentNullException(StringLookup.blr("", 59077)); }
            MakeFieldsValid(fields, IsShapefileFieldNameValid);
        }

        private static void MakeFieldsValid(IFields fields, Func<string, bool> fieldValidator)
        {
            // Each field is cast to IFieldEdit, so a collection whose fields lack that interface
            // throws InvalidCastException; names are changed in place during enumeration.
            foreach (IFieldEdit field in fields.AsEnumerable())
            {
                if (fieldValidator(field.Name)) { continue; }
                // The uniqueness check reads the same collection, so names already assigned to
                // earlier fields count as taken; the alias is read before the rename and written
                // back after it.
                var newName = FieldExtensionMethods.GenerateUniqueFieldName(field.Name, fields);
                var tempalias = field.AliasName;
                field.Name = newName;
                field.AliasName = tempalias;
            }
        }

        public static FieldTypeCompatibility CheckTypeCompatibility(this IField field, esriFieldType expectedType)
        {
            // The field must not be null; its type is passed straight to the type overload.
            return CheckTypeCompatibility(field.Type, expectedType);
        }

        public static FieldTypeCompatibility CheckTypeCompatibility(this esriFieldType actualType, esriFieldType expectedType)
        {
            // Equal types always give Full, even for types with no entry in the map, such as Date
            // or String.
            if (actualType == expectedType)
            {
                return FieldTypeCompatibility.Full;
            }

            // Otherwise the pair is looked up expected type first; for example, expected Integer
            // with actual String gives ToString, and expected Date with actual String gives None.
            if (!compatibilityMap.ContainsKey(expectedType) ||
                !compatibilityMap[expectedType].ContainsKey(actualType))
            {
                return FieldTypeCompatibility.None;
            }

            return compatibilityMap[expectedType][actualType];
        }

        /// <summary>
        /// Indicates if the specified <see cref="esriFieldType" />
        /// is convertable to string.
        /// </summary>
        /// <param name="fieldType">The <see cref="esriFieldType" />.</param>
        /// <returns>If the <see cref="esriFieldType" /> can be converted to string.</returns>
        public static bool IsConvertableToString(esriFieldType fieldType)
        {
            // Text, numeric, OID, date, GUID and GlobalID types convert; XML, raster, blob,
            // geometry and any unlisted type do not.
            switch (fieldType)
            {
                case esriFieldType.esriFieldTypeString:
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeDouble:
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeOID:
                case esriFieldType.esriFieldTypeDate:
                    return true;
                case esriFieldType.esriFieldTypeGUID:
                case esriFieldType.esriFieldTypeGlobalID:
                    return true;
                case esriFieldType.esriFieldTypeXML:
                    return false;
                case esriFieldType.esriFieldTypeRaster:
                case esriFieldType.esriFieldTypeBlob:
                case esriFieldType.esriFieldTypeGeometry:
                    return false;
                default:
                    return false;
            }
        }

        public static IFields GetUnqualifiedFields(this ITable table)
        {
            // The table must also be an IDataset or the cast throws; if the workspace lacks
            // ISQLSyntax, the table's fields come back unchanged.
            return (GetUnqualifiedFields(table.Fields, ((IDataset)table).Workspace as ISQLSyntax));
        }
        /// <summary>
        /// Gets the unqualified <see cref="IFields"/> object.
        /// </summary>
        /// <param name="fields">The fields.</param>
        /// <param name="sqlSyntax">The SQL syntax.</param>
        /// <returns>The unqualified <see cref="IFields"/> object.</returns>
        public static IFields GetUnqualifiedFields(this IFields fields, ISQLSyntax sqlSyntax)
        {
            // With no syntax the same IFields instance is returned, not a copy, so edits to the
            // result then reach the original collection.
            if (sqlSyntax == null) return fields;
            var result = (IFields)((IClone)fields).Clone();
            // Each field of the clone is renamed to the unqualified part that ParseColumnName
            // extracts; a name that fails to parse is kept, because the exception is swallowed.
            foreach (var field in result.AsEnumerable())
            {
                try
                {
                    string owner, table, dbName;
                    string unqualified;
                    sqlSyntax.ParseColumnName(field.Name, out owner, out table, out dbName, out unqualified);
                    ((IFieldEdit)field).Name = unqualified;
                }
                catch { }
            }

            return result;
        }

        public static string GetUnqualifiedFieldName(this IField field, IWorkspace workspace)
        {
            // Get the unqualified field name
            var newName = field.Name;
            // When the workspace lacks ISQLSyntax, or when parsing throws, the stored name is
            // returned unchanged.
            var sqlSyntax = workspace as ISQLSyntax;
            if (sqlSyntax == null)
            {
                return newName;
            }
            
            try
            {
                string owner, table, dbName, unqualified;
                sqlSyntax.ParseColumnName(field.Name, out owner, out table, out dbName, out unqualified);
                return unqualified;
            }
            catch { }
            return newName;
        }
        /// <summary>
        /// Sets field aliases from target to source layer.
        /// </summary>
        /// <param name="fields">The fields.</param>
        /// <param name="layerFields">The layer fields.</param>
        public static void UpdateAliases(this IFields fields, ILayerFields layerFields)
        {
            if (fields == null) { throw new ArgumentNullException(StringLookup.blr("", 59077)); }
            // A null layer-fields argument does nothing; otherwise aliases are copied by name from
            // the layer's field infos onto the fields in place, skipping names the layer lacks and
            // infos that are null.
            if (layerFields == null) { return; }

            foreach (var field in fields.AsEnumerable())
            {
                int temporarilyFieldIndex = layerFields.FindField(field.Name);
                if (temporarilyFieldIndex < 0) { continue; }
                var fieldInfo = layerFields.get_FieldInfo(temporarilyFieldIndex);
                if (fieldInfo == null) { continue; }
                ((IFieldEdit)field).AliasName = fieldInfo.Alias;
            }

        }
        public static bool IsFieldNameExists(this IDisplayTable displayTable, string fieldName)
        {
            // Returns false for a null display table or a null or empty name; otherwise the name
            // is looked up in the display table's underlying table.
            return displayTable != null && (!string.IsNullOrEmpty(fieldName) && (displayTable.DisplayTable.FindField(fieldName) >= 0));
        }

        /// <summary>
        /// Gets the error string.
        /// </summary>
        /// <param name="errorType">Type of the error.</param>
        /// <returns></returns>
        public static string GetFieldErrorString(this esriFieldNameErrorType errorType)
        {
            // No error maps to an empty string; unlisted error kinds fall back to the enum
            // member's name.
            switch (errorType)
            {
                case esriFieldNameErrorType.esriNoFieldError:
                    return string.Empty;
                case esriFieldNameErrorType.esriSQLReservedWord:
                    return Resources.LocalizedText19;
                case esriFieldNameErrorType.esriDuplicatedFieldName:
                    return Resources.LocalizedText17;
                case esriFieldNameErrorType.esriInvalidCharacter:
                    return Resources.LocalizedText16;
                case esriFieldNameErrorType.esriInvalidFieldNameLength:
                    return Resources.LocalizedText20;
                default:
                    return errorType.ToString();
            }
        }

        /// <summary>
        /// Cuts the name of the field for shapefile.
        /// </summary>
        /// <param name="originalName">The original name.</param>
        /// <returns></returns>
        public static string CutFieldNameForShapefile(string originalName)
        {
            var nameLength = originalName.Length;
            const int MaxLength = 10;
            // Names of up to 10 characters come back as they are.
            if (nameLength <= MaxLength)
            {
                return originalName;
            }

            // A longer name first loses leading and trailing dots and underscores, which may
            // already bring it within the limit.
            originalName = originalName.Trim(new[] { '.', '_' });
            if (originalName.Length <= MaxLength)
            {
                return originalName;
            }

            // If it is still too long, only the part after the last dot is kept: TABLE.LONGFIELD
            // becomes LONGFIELD. With no dot past the first character, the trimmed name is
            // returned at whatever length it has.
            var dotIndex = originalName.LastIndexOfAny(new[] { '.' });
            return dotIndex > 0 ? originalName.Substring(dotIndex + 1) : originalName;
        }

        /// <summary>
        /// Creates the id field.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        public static IField CreateIdField(string fieldName)
        {
            // Creates an optional, nullable, editable Integer field whose alias equals its name.
            var field = new FieldClass();
            field.AliasName = fieldName;
            field.Name = fieldName;
            field.Editable = true;
            field.IsNullable = true;
            field.Required = false;
            field.Type = esriFieldType.esriFieldTypeInteger;
            return field;
        }
        /// <summary>
        /// Resets indexes of the service fields.
        /// </summary>
        /// <param name="fields">The fields.</param>
        /// <param name="mapping">The list of field indexes.</param>
        public static void ResetServiceFieldsMapping(IFields fields, IList<int> mapping)
        {
            // Marks the entries for the OID, GlobalID and geometry fields as unmapped; mapping
            // must be indexed by positions in fields, and FindFieldByType throws when fields is
            // empty.
            ResetIdFieldsMapping(fields, mapping);

            // Only the first geometry field's entry is reset.
            var shapeIndex = fields.FindFieldByType(esriFieldType.esriFieldTypeGeometry);
            if (shapeIndex >= 0)
            {
                mapping[shapeIndex] = -1;
            }
        }
        public static void ResetIdFieldsMapping(IFields fields, IList<int> mapping)
        {
            // Sets to -1 the mapping entries at the positions of the first OID field and the first
            // GlobalID field, leaving all other entries as they are.
            var oidIndex = fields.FindFieldByType(esriFieldType.esriFieldTypeOID);
            if (oidIndex >= 0)
            {
                mapping[oidIndex] = -1;
            }

            var globalIdIndex = fields.FindFieldByType(esriFieldType.esriFieldTypeGlobalID);
            if (globalIdIndex >= 0)
            {
                mapping[globalIdIndex] = -1;
            }
        }
        #endregion
    }
}
