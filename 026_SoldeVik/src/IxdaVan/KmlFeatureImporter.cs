/*
 * Creates and fills one output feature class for one KML source name and one geometry type (point,
 * polyline or polygon), along with a feature layer whose unique-value renderer and label classes
 * grow as styles are registered. The constructor builds the schema from common and per-source
 * attributes plus service fields, validates the names against the workspace, removes a dataset of
 * the resulting name, creates the feature class, then opens a buffered insert cursor under an
 * exclusive schema lock in load-only mode. Callers then use InsertFeature per feature and
 * AddToRenderer or AddAnnotation per style key, and must call Dispose to flush and release
 * everything. Field indexes resolved in the constructor are stored on the AttributeField and
 * ServiceField objects and read back by SetFieldValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using BriteTra.Executors.Kml.ImportFromKml;
using BriteTra.Resources;

namespace IxdaVan
{
    /// <summary>
    /// Holds open COM objects (cursor, buffer, feature class, layer) from construction until
    /// Dispose, so an instance must be disposed after the last insert.
    /// </summary>
    internal class KmlFeatureImporter : IDisposable
    {
        /// <summary>
        /// Kept attributes whose FieldName has been rewritten to the validated output name;
        /// InsertFeature matches incoming values against this list, so values for other attributes
        /// are dropped.
        /// </summary>
        private readonly List<AttributeField> _outputAttributes;
        private readonly ServiceField _nameField; // Name attribute
        private readonly ServiceField _labelField;

        private readonly IUniqueValueRenderer _renderer; // Unique Values renderer (Names attribute)
        private readonly IAnnotateLayerPropertiesCollection _annotationProperties; // Annotations
        private readonly IAnnotateLayerProperties _labelProperties; // Annotation layer properties
        private readonly PictureMarkerFactory _styles; // Custom symbology
        /// <summary>
        /// Ensures the default symbol is assigned only on the first AddToRenderer call that has no
        /// rule container.
        /// </summary>
        private bool _defaultSymbolSet;

        /// <summary>
        /// Unsanitized source name, used for the per-source attribute lookup and by MatchesSource;
        /// the sanitized form only builds the table name.
        /// </summary>
        private readonly string _sourceName;

        internal List<ElementBinding> PrimaryPlacemarks { get; set; }
        internal List<ElementBinding> SecondaryPlacemarks { get; set; }

        internal IFeatureClass FeatureClass { get; private set; }
        internal IFeatureBuffer FeatureBuffer { get; private set; }
        internal IFeatureCursor FeatureCursor { get; private set; }
        internal IGeoFeatureLayer FeatureLayer { get; private set; }

        internal IReadOnlyList<AttributeField> Attributes => _allAttributes;

        /// <summary>
        /// Everything from common and per-source attributes, including ones not kept or owned by
        /// other geometry types.
        /// </summary>
        private List<AttributeField> _allAttributes;

        /// <summary>
        /// Flushes before releasing so buffered inserts from the Insert(true) cursor are written,
        /// and turns off load-only mode and drops back to a shared lock before the feature class is
        /// released.
        /// </summary>
        public void Dispose()
        {
            if (FeatureCursor != null)
            {
                FeatureCursor.Flush();
                Marshal.ReleaseComObject(FeatureCursor);
            }
            if (FeatureBuffer != null)
                Marshal.ReleaseComObject(FeatureBuffer);
            if (FeatureClass != null)
            {
                // Not every workspace supports load-only mode, so the interface is tested before
                // undoing what the constructor set.
                if ((FeatureClass as IFeatureClassLoad) != null)
                {
                    (FeatureClass as IFeatureClassLoad).LoadOnlyMode = false;
                }
                if ((FeatureClass as ISchemaLock) != null)
                {
                    (FeatureClass as ISchemaLock).ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
                }
                Marshal.ReleaseComObject(FeatureClass);
            }
            if (FeatureLayer != null)
                Marshal.ReleaseComObject(FeatureLayer);
        }
        internal KmlFeatureImporter(esriGeometryType geometryType, string name, KmlImportOptions options, ISpatialReference esriSpatialReference, PictureMarkerFactory predefinedStyles)
        {
            // Refuses to start while the output storage is being edited, before any dataset is
            // removed or created.
            var isBeingEdited = SoldeVik.Utils.AL.DatasetUtils.IsBeingEdited(options.OutputStorage);
            if (isBeingEdited)
                throw new ApplicationException("msgaccmsgboxreltr</");
            var originalName = name;
            _sourceName = originalName;
            _styles = predefinedStyles;

            _defaultSymbolSet = false;
            // Every character outside A-Z, a-z and 0-9 becomes an underscore for the table name,
            // e.g. "My Route-1" becomes "My_Route_1"; a null name skips this.
            if (_sourceName != null)
                name = Regex.Replace(name, "[^A-Za-z0-9]", "_");

            PrimaryPlacemarks = new List<ElementBinding>();
            SecondaryPlacemarks = new List<ElementBinding>();

            string absTableName = null;
            AttributeFieldOwner owner;
            switch (geometryType)
            {
                case esriGeometryType.esriGeometryPoint:
                    owner = AttributeFieldOwner.PointDataset;
                    // The table name joins prefix, sanitized name and geometry suffix, e.g. "K_" +
                    // "Roads" + "_pt" gives "K_Roads_pt".
                    absTableName = options.DatasetName + name + options.PointDatasetName;
                    break;
                case esriGeometryType.esriGeometryPolyline:
                    owner = AttributeFieldOwner.PolylineDataset;
                    absTableName = options.DatasetName + name + options.PolylineDatasetName;
                    break;
                case esriGeometryType.esriGeometryPolygon:
                    owner = AttributeFieldOwner.PolygonDataset;
                    absTableName = options.DatasetName + name + options.PolygonDatasetName;
                    break;
                default:
                    throw new NotSupportedException(string.Format(Resource.ImportFromKmlExecutorNotSupportedGeometry, geometryType));
            }
            var workspace = options.OutputWorkspace;

            // Union of common and local attributes
            _allAttributes = new List<AttributeField>(options.CommonAttributes);
            // Per-source attributes are keyed by the original, unsanitized name.
            var splittedAttribs = options.SplittedAttributes;
            if (splittedAttribs != null)
            {
                List<AttributeField> localList;
                if (splittedAttribs.TryGetValue(originalName, out localList))
                    _allAttributes.AddRange(localList);
            }

            // The Owner test is bitwise, so an attribute flagged for several geometry types is
            // kept for each of them.
            var rawFields = _allAttributes
                .Where(r => r.IsKept && (r.Owner & owner) == owner)
                .ToList();

            // From here on the mapped TargetField objects, not rawFields, are the attributes that
            // get columns and indexes.
            var fieldsInfo = KmlFieldImporter.BuildFieldMappings(workspace, owner, rawFields);

            var attributes = fieldsInfo
                .Select(c => c.TargetField)
                .ToList();

            var serviceFields = ServiceField.AllFields
                .Where(f => (f.Owner & owner) == owner)
                .ToList();

            // Field order is object id, shape, kept attributes, then service fields.
            var outputFields = CreateFields(geometryType, attributes, serviceFields, options.KeepZCoordinate, esriSpatialReference);

            // Validate and fix field names
            var validatedFields = XtAoFactory.Instance.ConstructXtFields(outputFields).Validate(XtAoFactory.Instance.ConstructXtWorkspace(workspace));
            var xtFields = XtAoFactory.Instance.ConstructXtFields();
            xtFields.Add(validatedFields.Select(r => r.ValidField));
            outputFields = xtFields.Bridge.OriginalObject as IFields;

            _outputAttributes = new List<AttributeField>();
            // Each field is located by its alias, which still holds the requested name, and the
            // real validated name is copied back onto the attribute so later FindField calls find
            // the column.
            foreach (var field in attributes.Where(r => r.IsKept))
            {
                var index = outputFields.FindFieldByAliasName(field.FieldName);
                field.FieldName = outputFields.Field[index].Name;
                _outputAttributes.Add(field);
            }

            // The name field drives the renderer and is absent when the service fields for this
            // owner do not include it.
            _nameField = serviceFields.FirstOrDefault(f => f.Equals(ServiceField.NameField));

            if (_nameField != null) // Maybe not present in Owner
            {
                var index = outputFields.FindFieldByAliasName(_nameField.FieldName);
                _nameField.FieldName = outputFields.Field[index].Name;
            }

            _labelField = serviceFields.FirstOrDefault(f => f.Equals(ServiceField.LabelField));

            if (_labelField != null) // Maybe not present in Owner
            {
                var index = outputFields.FindFieldByAliasName(_labelField.FieldName);
                _labelField.FieldName = outputFields.Field[index].Name;
            }

            // Check
            string finalPath;
            // The checked path can differ from the requested one; its file name becomes the table
            // name actually used.
            XtGpUtilities.CheckFeatureClass(System.IO.Path.Combine(workspace.PathName, absTableName), out finalPath);

            absTableName = System.IO.Path.GetFileName(finalPath); // Reloaded name
            // A dataset already carrying that name is removed before the feature class is created.
            SoldeVik.Utils.AL.DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTFeatureDataset, absTableName);
            FeatureClass = SoldeVik.Utils.AL.FeatureClassUtils.CreateFeatureClass(options.OutputStorage, absTableName, esriSpatialReference, esriFeatureType.esriFTSimple, geometryType, outputFields, true);

            // Each index is found by name, falling back to alias; if both fail it stays -1 and
            // SetFieldValue ignores the attribute.
            foreach (var field in attributes)
            {
                field.Index = FeatureClass.Fields.FindField(field.FieldName);
                if (field.Index == -1)
                    field.Index = FeatureClass.Fields.FindFieldByAliasName(field.FieldName);
            }
            if (_nameField != null)
                _nameField.Index = FeatureClass.Fields.FindField(_nameField.FieldName);
            if (_labelField != null)
                _labelField.Index = FeatureClass.Fields.FindField(_labelField.FieldName);

            // CreateRenderer reads _nameField.FieldName, so it must run after the name field has
            // been resolved above.
            _renderer = CreateRenderer(); // Renderer
            {
                FeatureLayer = new FeatureLayerClass { FeatureClass = FeatureClass, Name = FeatureClass.AliasName, Visible = true, Renderer = _renderer as IFeatureRenderer };
                FeatureLayer.RendererPropertyPageClassID = new UIDClass { Value = "{001CDF18-196A-4D94-88AD-8B9DC7DDCE79}" };
                // Label classes added later by AddAnnotation go into this collection, so they
                // appear on this layer.
                _annotationProperties = FeatureLayer.AnnotationProperties;
                // Only point layers get a label template and show annotation.
                if (FeatureClass.ShapeType == esriGeometryType.esriGeometryPoint)
                {
                    _labelProperties = CreateAnnotationProperties(_labelField.FieldName);
                    FeatureLayer.DisplayAnnotation = true;
                }
            }

            // Buffer and cursor are opened last; Insert(true) buffers rows, so they may not reach
            // the table until Flush.
            FeatureBuffer = FeatureClass.CreateFeatureBuffer();
            FeatureCursor = FeatureClass.Insert(true);
            // The exclusive lock is held until Dispose returns it to shared.
            var schemaLock = FeatureClass as ISchemaLock;
            if (schemaLock != null)
                schemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);

            var featureClassLoad = FeatureClass as IFeatureClassLoad; // Performance
            if (featureClassLoad != null) featureClassLoad.LoadOnlyMode = true;
        }

        /// <summary>
        /// Compares the raw source name and the shape type, letting a caller pick the importer for
        /// a source and geometry pair.
        /// </summary>
        internal bool MatchesSource(esriGeometryType geometryType, string key)
        {
            return _sourceName == key && FeatureClass.ShapeType == geometryType;
        }

        /// <summary>
        /// The shape field's geometry definition takes the geometry type, Z flag and spatial
        /// reference; attribute and service fields take their default value and nullability through
        /// ImportField.
        /// </summary>
        private IFields CreateFields(esriGeometryType geometryType, IEnumerable<AttributeField> attributes, IEnumerable<ServiceField> serviceFields, bool keepZ, ISpatialReference spatialReference)
        {
            var fieldsEdit = new FieldsClass();

            var oidField = ServiceField.ObjectIdField.CreateFieldEdit();
            fieldsEdit.AddField(oidField);

            var shapeField = ServiceField.ShapeField.CreateFieldEdit();
            shapeField.GeometryDef = (IGeometryDef)SchemaHelper.CreateGeometryDef(geometryType, keepZ, spatialReference);
            fieldsEdit.AddField(shapeField);

            foreach (var attr in attributes.Where(f => f.IsKept))
            {
                var field = SchemaHelper.CreateField(attr.FieldName, attr.FieldType, ((ImportField)attr).DefaultValue, ((ImportField)attr).IsNullable);
                fieldsEdit.AddField(field);
            }

            foreach (var field in serviceFields)
            {
                var outputField = SchemaHelper.CreateField(field.FieldName, field.FieldType, ((ImportField)field).DefaultValue, ((ImportField)field).IsNullable);
                fieldsEdit.AddField(outputField);
            }
            return fieldsEdit;
        }
        /// <summary>
        /// Reuses the first existing item of the layer's annotation collection rather than a copy,
        /// sets its class to the display field and gives it white text with a halo; AddAnnotation
        /// clones this object as the template for each label class.
        /// </summary>
        private IAnnotateLayerProperties CreateAnnotationProperties(string displayField)
        {
            IAnnotateLayerProperties props;
            IElementCollection pc2;
            IElementCollection pc3;
            _annotationProperties.QueryItem(0, out props, out pc2, out pc3);
            var symbol = new TextSymbolClass { Color = ColorFactory.Instance.WhiteRGB };
            props.Class = displayField;
            ApplyMask(symbol);
            var props2 = props as ILabelEngineLayerProperties;
            if (props2 != null)
                props2.Symbol = symbol;
            return props;
        }

        /// <summary>
        /// Points get the style factory's default symbol for argument 1, lines and polygons a grey
        /// RGB 175,175,175 symbol; any other type returns null and no default is set.
        /// </summary>
        private ISymbol GetDefaultSymbol(esriGeometryType geometryType)
        {
            switch (geometryType)
            {
                case esriGeometryType.esriGeometryPoint:
                    return _styles.CreateDefaultSymbol(1) as ISymbol;
                case esriGeometryType.esriGeometryPolyline:
                    var lineSymbol = new SimpleLineSymbolClass { Color = ColorFactory.Instance.CreateRGBColor(175, 175, 175) };
                    return lineSymbol;
                case esriGeometryType.esriGeometryPolygon:
                    var polySymbol = new SimpleFillSymbolClass { Color = ColorFactory.Instance.CreateRGBColor(175, 175, 175) };
                    return polySymbol;
                default:
                    return null;
            }
        }
        /// <summary>
        /// Single-field renderer on the name field; FieldType[0] = true marks the field as a string
        /// field so values compare as text.
        /// </summary>
        private IUniqueValueRenderer CreateRenderer()
        {
            var uv = new UniqueValueRendererClass { FieldCount = 1 };
            uv.Field[0] = _nameField.FieldName;
            uv.ColorScheme = "";

            uv.FieldType[0] = true;

            return uv;
        }

        /// <summary>
        /// The buffer is reused across calls, so a field not set in this call keeps whatever was
        /// last written to it. Returns the new feature's id; on any exception it logs, flushes the
        /// cursor and returns null.
        /// </summary>
        internal object InsertFeature(IGeometry geometry, Dictionary<AttributeField, object> attributes, Dictionary<ServiceFieldType, object> sfields)
        {
            try
            {
                if (FeatureBuffer == null)
                    FeatureBuffer = FeatureClass.CreateFeatureBuffer();
                if (FeatureCursor == null)
                    FeatureCursor = FeatureClass.Insert(true);

                FeatureBuffer.Shape = geometry;
                foreach (var kv in attributes)
                {
                    // Attributes are matched by equality against the validated list; no match
                    // yields null, which SetFieldValue ignores.
                    var field = _outputAttributes.FirstOrDefault(f => Equals(f, kv.Key));
                    SetFieldValue(field, FeatureBuffer, kv.Value);
                }

                foreach (var sfield in sfields)
                {
                    ImportField importField = null;
                    // Only Naming and Labeling map to a field; any other service type leaves
                    // importField null and is skipped.
                    switch (sfield.Key)
                    {
                        case ServiceFieldType.Naming:
                            importField = _nameField;
                            break;
                        case ServiceFieldType.Labeling:
                            importField = _labelField;
                            break;
                    }
                    SetFieldValue(importField, FeatureBuffer, sfield.Value);
                }

                return FeatureCursor.InsertFeature(FeatureBuffer);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                FeatureCursor.Flush();
                return null;
            }
        }

        /// <summary>
        /// Writes nothing when the field or buffer is null, the index is unset or negative, or
        /// coercion to the column's type yields null.
        /// </summary>
        private static void SetFieldValue(ImportField field, IFeatureBuffer buffer, object value)
        {
            if (field == null || buffer == null)
                return;

            var index = field.Index;
            if (index != null)
            {
                var i = index.Value;
                if (i >= 0)
                {
                    var obj = SchemaHelper.CoerceFieldValue(buffer.Fields.Field[i], value);
                    if (obj != null)
                        buffer.Value[i] = obj;
                }
            }
        }

        // Methods related to symbology
        internal void AddToRenderer(string key, ElementBinding ruleInfo)
        {
            // A call without a rule container only installs the default symbol, once; otherwise
            // the key is added with the rule's symbol when the name field resolved. Errors switch
            // the renderer to its default symbol instead of stopping the import.
            if (_renderer == null) return;
            if (ruleInfo == null || ruleInfo.Container == null)
            {
                if (!_defaultSymbolSet)
                {
                    var hint = GetDefaultSymbol(FeatureClass.ShapeType);
                    if (hint != null)
                    {
                        _renderer.DefaultSymbol = hint;
                        _renderer.UseDefaultSymbol = true;
                    }
                    _defaultSymbolSet = true;
                }
                return;
            }
            try
            {
                if (_nameField != null && _nameField.Index != null)
                {
                    // Linear scan that makes repeated keys a no-op, so each value is registered
                    // once.
                    for (var i = 0; i < _renderer.ValueCount; i++)
                        if (_renderer.Value[i] == key)
                            return;

                    _renderer.AddValue(key, _nameField.FieldName, ruleInfo.Container.Symbol);
                    _renderer.Label[key] = key;
                    _renderer.Symbol[key] = ruleInfo.Container.Symbol;
                }
            }
            catch (Exception ex)
            {
                _renderer.UseDefaultSymbol = true;
                Logger.Error(ex);
            }
        }
        /// <summary>
        /// Skips when there is no annotation collection, rule or resolved label field, or when a
        /// class with the same name exists under a case-insensitive compare. Otherwise clones the
        /// template, filters it to this label, hides it when the rule's symbol is not a text
        /// symbol, adds it and extends the template's where clause.
        /// </summary>
        internal void AddAnnotation(string label, ElementBinding ruleInfo)
        {
            var displayLabel = label;
            if (_annotationProperties == null || ruleInfo == null || _labelField == null)
                return;

            int? index = _labelField.Index;
            if (!index.HasValue)
                return;
            try
            {
                var props = AnnotateLayerExtensions.EnumerateProperties(_annotationProperties).FirstOrDefault(p => string.Equals(p.Class, displayLabel, StringComparison.OrdinalIgnoreCase));
                if (props != null)
                    return;

                props = (_labelProperties as IClone).Clone() as IAnnotateLayerProperties;
                if (props != null)
                {
                    props.Class = displayLabel;
                    // Quotes in the label are doubled so the SQL literal stays intact, e.g. it's
                    // becomes it''s.
                    props.WhereClause = _labelField.FieldName + @"]='" + EscapeQuotes(displayLabel) + "'";
                    var symbol = ruleInfo.Container != null ? ruleInfo.Container.Symbol : null;

                    var textSymbol = symbol as ITextSymbol;
                    if (textSymbol == null)
                        props.DisplayAnnotation = false;
                    else
                    {
                        ApplyMask(textSymbol);
                        var baseProps = props as ILabelEngineLayerProperties;
                        if (baseProps != null)
                            baseProps.Symbol = textSymbol;
                    }
                    _annotationProperties.Add(props);
                    AppendToWhereClause(displayLabel);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
        /// <summary>
        /// Gives a text symbol a 1.0 halo filled black with a zero-width outline; symbols that do
        /// not implement IMask are left as they are.
        /// </summary>
        private static void ApplyMask(ITextSymbol symbol)
        {
            var maskSymbol = symbol as IMask;
            if (maskSymbol == null) return;
            var blk = ColorFactory.Instance.BlackRGB;
            var fillSymbol = new SimpleFillSymbolClass { Color = blk };
            var white = new SimpleLineSymbolClass { Color = blk, Width = 0 };
            fillSymbol.Outline = white;
            maskSymbol.MaskStyle = esriMaskStyle.esriMSHalo;
            maskSymbol.MaskSize = 1.0;
            maskSymbol.MaskSymbol = fillSymbol;
        }
        /// <summary>
        /// Pulls the quoted value after "[field]='" from the template's clause and rewrites the
        /// clause as an IN list. Traced on a first call with value A and no match: the group is
        /// empty, str2 is 'A', and the clause becomes Name IN ('A').
        /// </summary>
        private void AppendToWhereClause(string value)
        {
            var regex = new Regex(@"\[" + _labelField.FieldName + @"\]='(.+)'");
            var strWhere = regex.Match(_labelProperties.WhereClause).Groups[1].Value.Trim();
            var str2 = string.IsNullOrEmpty(strWhere) ? "'" + EscapeQuotes(value) + "'" : strWhere + ", '" + EscapeQuotes(value) + "'";
            _labelProperties.WhereClause = _labelField.FieldName + " IN (" + str2 + ")";
        }
        /// <summary>
        /// Null passes through unchanged; otherwise each single quote is doubled.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
