/*
 * Creates and inspects ArcObjects feature classes and puts them on an ArcMap document. It can
 * build a feature class in a workspace or feature dataset with default class IDs, fields and
 * spatial reference, and it can create or open annotation layers. It also reads the shape field's
 * geometry definition, adds a missing spatial index, copies one feature into another class by a
 * field mapping, enumerates features, and adds layers to the map. CreateFeatureClass relies on
 * DatasetUtils to correct fields and names and to find or remove existing datasets, and it falls
 * back on GetAvailableDatasetName when an existing class must be kept. CreateFeatureLayer is
 * shared by the map helpers, and GetGeometryDef feeds GetHasZ and GetHasM. The class holds no
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.Exceptions;
using SoldeVik.Utils.Properties;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.Utils.AL
{
    public static class FeatureClassUtils
    {
        /// <summary>
        /// Creates the spatial feature class.
        /// </summary>
        /// <param name="storage">The storage where the feature class is to be created. Can either be a workspace or a feature dataset.</param>
        /// <param name="name">The name.</param>
        /// <param name="spatialReference">The spatial reference.</param>
        /// <param name="featureType">Type of the feature.</param>
        /// <param name="geometryType">Type of the geometry.</param>
        /// <param name="fields">The fields.</param>
        /// <param name="removeExisting">if set to <c>true</c> [remove existing].</param>
        /// <param name="uidCLSID">The CLSID identifier</param>
        /// <param name="uidCLSEXT">The CLSEXT identifier.</param>
        /// <param name="configWord">The configuration keyword.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">Invalid storage type</exception>
        /// <exception cref="ArgumentNullException">name</exception>
        /// <exception cref="ArgumentException">Name is empty</exception>
        public static IFeatureClass CreateFeatureClass(object objectWorkspace, string name, ISpatialReference spatialReference, esriFeatureType featureType, esriGeometryType geometryType, IFields fields, bool removeExisting = true) {
            // Forwards with no CLSID or extension CLSID, so the full overload derives both from
            // featureType, and passes an empty configuration keyword.
            return CreateFeatureClass(objectWorkspace, name, spatialReference, featureType, geometryType, fields, null, null, string.Empty, removeExisting);
        }

        /// <summary>
        /// Fills in class IDs, default fields and a spatial reference where needed, normalizes the
        /// OID and shape field names, and corrects fields and name against the target workspace. It
        /// then resolves a name clash and creates the class on the feature dataset or workspace.
        /// Fields passed in are edited in place, since the renames go through IFieldEdit on the
        /// caller's field objects.
        /// </summary>
        public static IFeatureClass CreateFeatureClass(object storage, string name, ISpatialReference spatialReference, esriFeatureType featureType, esriGeometryType geometryType, IFields fields, UID uidCLSID, UID uidCLSEXT, string configWord, bool removeExisting = true) {
            if (storage == null) {
                throw new ArgumentNullException("storage");
            }

            // Only the type is checked here: storage that is neither a workspace nor a feature
            // dataset is rejected before any other work is done.
            var workspace = storage as IWorkspace;

            if (workspace == null) {
                var featureDataset = storage as IFeatureDataset;

                if (featureDataset == null) {
                    throw new ArgumentException("Invalid storage type", "storage");
                }
            }

            if (name == null) {
                throw new ArgumentNullException("name");
            }

            if (name.Length == 0) {
                throw new ArgumentException("Name is empty");
            }

            // Without an explicit CLSID, each listed feature type gets a fixed class ID. The
            // junction, edge, annotation and dimension types also override geometryType with the
            // geometry they need; for example, esriFTSimpleEdge always ends up as a polyline,
            // whatever the caller passed. Any unlisted feature type gets an empty UID.
            if (uidCLSID == null) {
                switch (featureType) {
                    case esriFeatureType.esriFTSimple:
                        uidCLSID = new UIDClass {Value = "{A30E8A2A-C50B-11D1-AEA9-0000F80372B4}"};
                        break;

                    case esriFeatureType.esriFTSimpleJunction:
                        geometryType = esriGeometryType.esriGeometryPoint;
                        uidCLSID = new UIDClass { Value = "{76b96c7e-8c92-11d4-9532-00c04f6eaa08}" };
                        break;

                    case esriFeatureType.esriFTComplexJunction:
                        uidCLSID = new UIDClass {
                            Value = "{CA15C3ED-CFC3-11DB-9111-000AE005E264}"
                        };
                        break;

                    case esriFeatureType.esriFTSimpleEdge:
                        geometryType = esriGeometryType.esriGeometryPolyline;
                        uidCLSID = new UIDClass {Value = "{2EE433EC-B5A4-11D2-9111-0008C719EB70}"};
                        break;

                    case esriFeatureType.esriFTComplexEdge:
                        geometryType = esriGeometryType.esriGeometryPolyline;
                        uidCLSID = new UIDClass { Value = "{5D4BB4E3-07EE-4194-9A98-CF4E506D3F94}" };
                        break;

                    case esriFeatureType.esriFTAnnotation:
                        geometryType = esriGeometryType.esriGeometryPolygon;
                        uidCLSID = new UIDClass {Value = "{E3676993-C682-11D2-8A2A-006097AFF44E}"};
                        break;

                    case esriFeatureType.esriFTDimension:
                        geometryType = esriGeometryType.esriGeometryPolygon;
                        uidCLSID = new UIDClass {Value = "{496764FC-E0C9-11D3-80CE-00C04F601565}"};
                        break;

                    default:
                        uidCLSID = new UIDClass();
                        break;
                }
            }

            // Only annotation and dimension classes get a default extension ID; for every other
            // type uidCLSEXT stays null.
            if (uidCLSEXT == null) {
                switch (featureType) {
                    case esriFeatureType.esriFTAnnotation:
                        uidCLSEXT = new UIDClass {Value = "{24429589-D711-11D2-9F41-00C04F6BC6A5}"};
                        break;

                    case esriFeatureType.esriFTDimension:
                        uidCLSEXT = new UIDClass {Value = "{48F935E2-0B17-11D3-9F44-00C04F6BC6A5}"};
                        break;
                }
            }

            // Build the fields if necessary
            if (fields == null) {
                // With no fields supplied, a minimal set is built: an OBJECTID field of OID type
                // and a SHAPE geometry field whose definition uses geometryType, possibly
                // overridden above. No spatial reference is set on it yet; that happens just
                // before creation.
                fields = new FieldsClass();
                var fieldsEdit = (IFieldsEdit)fields;

                var geometryDef = new GeometryDefClass();
                geometryDef.GeometryType = geometryType;

                var oidField = new FieldClass();
                oidField.Name = "OBJECTID";
                oidField.AliasName = "OBJECTID";
                oidField.Type = esriFieldType.esriFieldTypeOID;
                fieldsEdit.AddField(oidField);

                var shapeField = new FieldClass();
                shapeField.Name = "SHAPE";
                shapeField.AliasName = "SHAPE";
                shapeField.Type = esriFieldType.esriFieldTypeGeometry;
                shapeField.GeometryDef = geometryDef;
                fieldsEdit.AddField(shapeField);
            }

            // Validate the shape field
            var workspace2 = storage as IWorkspace;
            // A feature dataset is not itself an IWorkspace, so its owning workspace is used for
            // the SDE check, field and name correction, and the existence test.
            if (workspace2 == null) {
                workspace2 = ((IFeatureDataset)storage).Workspace;
            }
            IWorkspace workspace1 = workspace2;
            // FindFieldByType returns -1 when no OID field exists. A missing OID field is
            // tolerated; on SDE workspaces an existing one is renamed to OBJECTID.
            int oidFieldIndex = fields.FindFieldByType(esriFieldType.esriFieldTypeOID, 0);

            if (oidFieldIndex >= 0) {
                var field = fields.Field[oidFieldIndex];

                if (workspace1.IsSdeWorkspace()) {
                    ((IFieldEdit) field).Name = "OBJECTID";
                    ((IFieldEdit) field).AliasName = "OBJECTID";
                }
            }
            int shapeFieldIndex = fields.FindFieldByType(esriFieldType.esriFieldTypeGeometry, 0);

            // Unlike the OID field, a geometry field is mandatory, and without one nothing is
            // created.
            if (shapeFieldIndex < 0) {
                throw new Exception("A shape field was not found in the list of fields.");
            }

            var shapeField2 = fields.Field[shapeFieldIndex];
            // The comparison ignores case, so a field named shape keeps its name, while one named
            // Geom is renamed to SHAPE.
            if (!string.Equals(shapeField2.Name, "SHAPE", StringComparison.OrdinalIgnoreCase)) {
                ((IFieldEdit)shapeField2).Name = "SHAPE";
                ((IFieldEdit)shapeField2).AliasName = "SHAPE";
            }

            // Validate fields
            DatasetUtils.CorrectFields(workspace1, ref fields);

            // Validate an clean up the name
            name = DatasetUtils.CorrectDatasetName(workspace1, name, true);

            // Check if a data set with this name already exists
            if (DatasetUtils.NameExists(workspace1, esriDatasetType.esriDTFeatureClass, name)) {
                // When the corrected name is taken, removeExisting chooses between deleting the
                // existing feature class and picking a free suffixed name. In the second case the
                // class may be created under a different name than the caller requested.
                if (removeExisting) {
                    DatasetUtils.RemoveDatasetForcibly(workspace1, esriDatasetType.esriDTFeatureClass, name);
                }
                else {
                    name = GetAvailableDatasetName(workspace1, name, esriDatasetType.esriDTFeatureClass);
                }
            }

            IFeatureClass featureClass = null;

            try {
                // Holds the shape field's name and is passed where CreateFeatureClass expects the
                // shape field name.
                var tableName = shapeField2.Name;

                // Inside a feature dataset, the geometry definition's spatial reference is cleared
                // and the spatialReference argument is ignored, so the class takes the dataset's
                // reference.
                if (!(storage is IWorkspace)) {
                    ((IGeometryDefEdit)fields.Field[shapeFieldIndex].GeometryDef).SpatialReference = null;

                    featureClass = ((IFeatureDataset)storage).CreateFeatureClass(name, fields, uidCLSID, uidCLSEXT, featureType, tableName, configWord);
                }
                else {
                    // Workspace storage needs an explicit spatial reference, and World Robinson is
                    // used when none is given.
                    if (spatialReference == null) {
                        spatialReference = SpatialReferences.WorldRobinson;
                    }

                    // A low-precision reference is upgraded only when the workspace supports high
                    // precision; otherwise it is used unchanged.
                    if (!spatialReference.IsHighPrecisionSpatialReference()) {
                        if (workspace1.SupportsHighPrecision()) {
                            spatialReference = spatialReference.ConvertSpatialReferenceFromLowToHighPrecision(-1, 0, 0);
                        }
                    }

                    ((IGeometryDefEdit)fields.Field[shapeFieldIndex].GeometryDef).SpatialReference = spatialReference;

                    featureClass = ((IFeatureWorkspace)storage).CreateFeatureClass(name, fields, uidCLSID, uidCLSEXT, featureType, tableName, configWord);
                }
            }
            catch (Exception ex) {
                // Every failure is logged first and then replaced by a new exception. Four COM
                // codes share one name-formatted resource message, two codes map to precision
                // exceptions that wrap the original, and anything else gets a second
                // name-formatted message.
                Logger.Error(ex, "Failed to create the feature class.");

                var cex = ex as COMException;
                if (cex != null) {
                    if (cex.ErrorCode == -2147220733 || cex.ErrorCode == -2147220653 || cex.ErrorCode == -2147220476 || cex.ErrorCode == -2147216061) {
                        throw new Exception(string.Format(Resources.LocalizedText03, name));
                    }
                    // Each of these two codes maps to its own
                    // InvalidSpatialReferencePrecisionException factory, which receives the caught
                    // exception.
                    if (cex.ErrorCode == -2147220724) {
                        throw SoldeVik.Utils.Exceptions.InvalidSpatialReferencePrecisionException.CreateLowPrecisionDatasetInHighPrecisionDbException(ex);
                    }
                    if (cex.ErrorCode == -2147220723) {
                        throw SoldeVik.Utils.Exceptions.InvalidSpatialReferencePrecisionException.CreateHighPrecisionDatasetInLowPrecisionDbException(ex);
                    }
                }
                throw new Exception(string.Format(Resources.LocalizedText04, name));
            }

            return featureClass;
        }

        /// <summary>
        /// Returns null instead of throwing when the class is null or its feature type is not
        /// annotation. Otherwise the FDO graphics layer factory opens the layer from the class's
        /// workspace, its feature dataset and its dataset name.
        /// </summary>
        public static IAnnotationLayer OpenAnnotationLayer(this IFeatureClass annotationFeatureClass) {
            if (annotationFeatureClass == null) {
                return null;
            }

            if (annotationFeatureClass.FeatureType != esriFeatureType.esriFTAnnotation) {
                return null;
            }

            var dataset = (IDataset)annotationFeatureClass;
            var workspace = (IFeatureWorkspace)dataset.Workspace;
            var featureDataset = annotationFeatureClass.FeatureDataset;
            var name = dataset.Name;

            var factory = new FDOGraphicsLayerFactoryClass();

            return factory.OpenAnnotationLayer(workspace, featureDataset, name);
        }

        /// <summary>
        /// Creates a new annotation class and layer that copy the template layer's annotation
        /// settings. The symbol collection, annotation properties and overposter properties are
        /// cloned so the new layer does not share them with the template, and the reference scale
        /// and its units are copied. An existing feature class with the same name is deleted first.
        /// </summary>
        public static IAnnotationLayer CreateAnnotationLayer(IAnnotationLayer templateLayer, string name, IWorkspace workspace, IFeatureDataset featureDataset, IGeometryDef geometryDef = null) {
            IFeatureClass templateFeatureClass;

            // The template's feature class is reached through the layer's display table.
            var displayTable = templateLayer as IDisplayTable;
            if (displayTable != null) {
                templateFeatureClass = displayTable.DisplayTable as IFeatureClass;
            }
            else {
                templateFeatureClass = null;
            }

            // The annotation class extension holds every setting copied below.
            var annotationClassExtension = templateFeatureClass.Extension as IAnnotationClassExtension;

            ISymbolCollection symbolCollection;
            // Each setting is cloned when it supports IClone; otherwise it stays null and is
            // passed to the factory as null.
            if (annotationClassExtension.SymbolCollection is IClone clone) {
                symbolCollection = clone.Clone() as ISymbolCollection;
            }
            else {
                symbolCollection = null;
            }

            IAnnotateLayerPropertiesCollection annotateLayerPropertiesCollection;
            if (annotationClassExtension.AnnoProperties is IClone clone1) {
                annotateLayerPropertiesCollection = clone1.Clone() as IAnnotateLayerPropertiesCollection;
            }
            else {
                annotateLayerPropertiesCollection = null;
            }

            IOverposterProperties overposterProperties;
            if (annotationClassExtension.OverposterProperties is IClone clone2) {
                overposterProperties = clone2.Clone() as IOverposterProperties;
            }
            else {
                overposterProperties = null;
            }

            IGraphicsLayerScale scale;
            IObjectClassDescription objectClassDescription;
            IFeatureClassDescription featureClassDescription;

            scale = new GraphicsLayerScaleClass {
                ReferenceScale = annotationClassExtension.ReferenceScale,
                Units = annotationClassExtension.ReferenceScaleUnits
            };

            // The annotation feature class description supplies the required fields and the shape
            // field name used to find a default geometry definition.
            objectClassDescription = new AnnotationFeatureClassDescriptionClass();
            featureClassDescription = (IFeatureClassDescription)objectClassDescription;

            // When no geometryDef is given, the description's shape field definition is used with
            // the template class's spatial reference. That reference is upgraded to high precision
            // when it is low precision and the workspace supports it. A template that is not an
            // IGeoDataset leaves the reference null.
            if (geometryDef == null) {
                IFields fields = objectClassDescription.RequiredFields;
                int fieldIndex = fields.FindField(featureClassDescription.ShapeFieldName);

                geometryDef = fields.Field[fieldIndex].GeometryDef;

                var geometryDefEdit = (IGeometryDefEdit)geometryDef;
                var dataset = templateFeatureClass as IGeoDataset;
                ISpatialReference spatialReference = ((!(templateFeatureClass is IGeoDataset)) ? null : dataset.SpatialReference);
                geometryDefEdit.SpatialReference = spatialReference;

                if (spatialReference != null && !spatialReference.IsHighPrecisionSpatialReference()) {
                    if (workspace.SupportsHighPrecision()) {
                        geometryDefEdit.SpatialReference = spatialReference.ConvertSpatialReferenceFromLowToHighPrecision(-1, 0, 0);
                    }
                }
            }

            // Unlike CreateFeatureClass, there is no option to keep an existing class: a name
            // clash always deletes the old one.
            if (DatasetUtils.NameExists(workspace, esriDatasetType.esriDTFeatureClass, name)) {
                DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTFeatureClass, name);
            }

            IAnnotationLayer annotationLayer = null;

            try {
                // The factory creates the annotation feature class and its layer in one call. Any
                // exception is discarded, so annotationLayer stays null and callers have to check
                // the result.
                var layerFactory = (IAnnotationLayerFactory)new FDOGraphicsLayerFactoryClass();

                annotationLayer = layerFactory.CreateAnnotationLayer(
                    workspace as IFeatureWorkspace, featureDataset, name, geometryDef, null,
                    annotateLayerPropertiesCollection, scale, symbolCollection, false, false, false, true,
                    overposterProperties, string.Empty);
            }
            catch {
            }

            return annotationLayer;
        }

        /// <summary>
        /// Determines whether the specified feature class has Z values.
        /// </summary>
        /// <param name="featureClass">The feature class.</param>
        /// <returns>
        /// 	<c>true</c> if the specified feature class has Z values, otherwise, <c>false</c>.
        /// </returns>
        public static bool GetHasZ(this IFeatureClass featureClass) {
            // A class without a shape field yields a null definition and so reports false; a null
            // class throws from GetGeometryDef.
            if (featureClass.GetGeometryDef() is { } geometryDef) {
                return geometryDef.HasZ;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified feature class has M values.
        /// </summary>
        /// <param name="featureClass">The feature class.</param>
        /// <returns>
        /// 	<c>true</c> if the specified feature class has M values, otherwise, <c>false</c>.
        /// </returns>
        public static bool GetHasM(this IFeatureClass featureClass) {
            // Same rule as GetHasZ, but it reads the M flag: false without a shape field, and an
            // exception for a null class.
            if (featureClass.GetGeometryDef() is { } geometryDef) {
                return geometryDef.HasM;
            }

            return false;
        }

        /// <summary>
        /// Gets the shape field geometry def.
        /// </summary>
        /// <param name="featureClass">The feature class.</param>
        /// <returns></returns>
        public static IGeometryDef GetGeometryDef(this IFeatureClass featureClass) {
            if (featureClass == null) {
                throw new ArgumentNullException(nameof(featureClass));
            }

            // The shape field is found by the class's ShapeFieldName. A result of -1 means there
            // is no shape field, which is returned as null rather than thrown.
            int shapeFieldIndex = featureClass.FindField(featureClass.ShapeFieldName);
            if (shapeFieldIndex < 0) {
                return null;
            }

            var shapeField = featureClass.Fields.Field[shapeFieldIndex];
            return shapeField.GeometryDef;
        }

        /// <summary>
        /// Does the spatial index already exist?
        /// </summary>
        /// <param name="featureClass">Feature class.</param>
        public static bool HasSpatialIndex(this IFeatureClass featureClass) {
            // Looks for any index that includes the shape field. A COM error while reading the
            // indexes is treated as no index.
            if (featureClass == null) {
                throw new ArgumentNullException(nameof(featureClass));
            }

            try {
                var indexes = featureClass.Indexes;
                if (indexes != null) {
                    var indexEnum = indexes.FindIndexesByFieldName(featureClass.ShapeFieldName);
                    if (indexEnum != null) {
                        // Reset places the enumerator before its first index, so a single Next
                        // call tells whether at least one exists.
                        indexEnum.Reset();
                        return null != indexEnum.Next();
                    }
                }
            }
            catch (COMException) {
                // Do nothing, if there is an error, we don't have a spatial index
            }

            return false;
        }

        /// <summary>
        /// Method for creating a spatial index on a feature class if it
        /// doesn't already exist.
        /// </summary>
        /// <param name="featureClass">Feature class.</param>
        public static void CreateSpatialIndex(this IFeatureClass featureClass) {
            // Returns quietly for a null class, one that already has a shape field index, or one
            // without a shape field. Otherwise it adds an index over the shape field alone.
            if (featureClass == null) {
                return;
            }

            if (featureClass.HasSpatialIndex()) {
                return;
            }

            // Get the shape field
            int shapeFieldIndex = featureClass.FindField(featureClass.ShapeFieldName);
            if (shapeFieldIndex < 0) {
                return;
            }

            // The index's field list holds only the class's own shape field object, so the index
            // covers exactly that field.
            var fields = new FieldsClass();

            // Add the shape field to the array list.
            fields.AddField(featureClass.Fields.Field[shapeFieldIndex]);

            // Create the index.
            var indexClass = new IndexClass {
                Fields = fields
            };

            featureClass.AddIndex(indexClass);
        }

        public static void AddFeatureClassToTheMap(IMxDocument document, IFeatureClass featureClass) {
            if (document == null) {
                throw new ArgumentNullException(nameof(document));
            }

            if (featureClass == null) {
                throw new ArgumentNullException(nameof(featureClass));
            }

            // The layer is named after the class alias and is made visible.
            var layer = CreateFeatureLayer(featureClass, null, true);

            AddLayerToTheMap(document, layer);
        }

        public static void AddLayerToTheMap(IMxDocument document, ILayer layer) {
            if (document == null) {
                throw new ArgumentNullException(nameof(document));
            }

            if (layer == null) {
                throw new ArgumentNullException(nameof(layer));
            }

            // After the layer is added, it is selected in the table of contents, and both the
            // contents view and the active view are refreshed so it shows at once.
            document.AddLayer(layer);

            document.CurrentContentsView.SelectedItem = layer;
            document.CurrentContentsView.Refresh(null);
            document.ActivatedView.Refresh();
        }

        public static void AddFeatureClassesToTheMap(IMxDocument document, IEnumerable<IFeatureClass> featureClasses) {
            if (document == null) {
                throw new ArgumentNullException(nameof(document));
            }

            if (featureClasses == null) {
                throw new ArgumentNullException(nameof(featureClasses));
            }

            // Layers go straight to the focus map instead of through document.AddLayer, with
            // contents-view event processing off so it does not react to each addition. The
            // finally block turns processing back on even if a layer fails. One UpdateContents and
            // one refresh follow a successful loop.
            var map = document.FocusMap;

            // Turn off map processing events
            try {
                document.CurrentContentsView.ProcessEvents = false;

                foreach (var featureClass in featureClasses) {
                    var featureLayer = CreateFeatureLayer(featureClass, null, true);

                    map.AddLayer(featureLayer);
                }
            }
            finally {
                document.CurrentContentsView.ProcessEvents = true;
            }

            document.UpdateContents();
            document.ActivatedView.Refresh();
        }

        /// <summary>
        /// Copies the mapped field values of the source feature into a new feature of the target feature class.
        /// </summary>
        /// <param name="targetFeatureClass"></param>
        /// <param name="sourceFeature"></param>
        /// <param name="fieldMapping"></param>
        public static void SmartAddFeature(IFeatureClass targetFeatureClass, IFeature sourceFeature, IList<int> fieldMapping) {
            if (targetFeatureClass == null) {
                throw new ArgumentNullException("featureClass");
            }

            if (sourceFeature == null) {
                throw new ArgumentNullException("feature");
            }

            // The new feature is created first and stored only after all mapped values are set.
            var targetFeature = targetFeatureClass.CreateFeature();

            // For classes with subtypes, the feature gets the default subtype and its default
            // values before copying. Copied values then override those defaults, and unmapped
            // fields keep them.
            if ((targetFeatureClass is ISubtypes subtypes) && subtypes.HasSubtype) {
                var subtypeFeature = targetFeature as IRowSubtypes;
                if (subtypeFeature != null) {
                    subtypeFeature.SubtypeCode = subtypes.DefaultSubtypeCode;
                    subtypeFeature.InitDefaultValues();
                }
            }

            var sourceFields = sourceFeature.Fields;
            var fields = targetFeature.Fields;
            // fieldMapping is indexed by target field position and holds the source field index,
            // or a negative value when there is no source. For example, [2, -1, 0] copies source
            // field 2 into target field 0, skips target field 1, and copies source field 0 into
            // target field 2.
            for (int i = 0, count = fieldMapping.Count; i < count; i++) {
                int sourceIndex = fieldMapping[i];

                if (sourceIndex < 0) // No corresponding source field found.
                    continue;

                var sourceField = sourceFields.Field[sourceIndex];
                var field = fields.Field[i];
                // Target fields the geodatabase marks as not editable, such as the OID, are
                // skipped.
                if (!field.Editable) {
                    continue;
                }

                object value = sourceFeature.Value[sourceIndex];

                // Clone the value if ICloneable interface is supported.
                if (value is IClone duplicate) {
                    // Cloning geometries and other IClone values keeps the new feature from
                    // sharing objects with the source feature.
                    value = duplicate.Clone();
                }

                // Do not set the value if it is null and the field is not nullable			
                if (field.IsNullable || !Convert.IsDBNull(value)) {
                    targetFeature.Value[i] = value;
                }
            }

            // Store writes the new feature once, after every mapped value has been assigned.
            targetFeature.Store();
        }

        /// <summary>
        /// Returns the features of the given <paramref name="featureClass"/>.
        /// </summary>
        /// <param name="featureClass">
        /// The feature class which contains the features to return.
        /// </param>
        /// <param name="recycling">
        /// Whether the recycling of the cursors used internally should be enabled
        /// or not (<see cref="IFeatureCursor.NextFeature"/> for more details).
        /// </param>
        /// <returns>
        /// A <see cref="IEnumerable{T}"/> instance of features. Note that care should
        /// be taken on handling shapes of features returned when recycling is enabled.
        /// </returns>
        /// <see cref="IFeatureCursor.NextFeature"/>
        public static IEnumerable<IFeature> GetFeatures(this IFeatureClass featureClass, bool recycling = false) {
            // This is an iterator, so the null check runs when enumeration starts, not when the
            // method is called.
            if (featureClass == null) {
                throw new ArgumentNullException(nameof(featureClass));
            }

            // An empty query filter matches every feature. With recycling on, NextFeature may
            // reuse the same feature object, so callers must copy what they need before moving to
            // the next feature.
            var cursor = featureClass.Search(new QueryFilterClass(), recycling);
            try {
                for (IFeature feature; (feature = cursor.NextFeature()) != null; ) { 
                    yield return feature;
                }
            }
            finally {
                // The cursor is released when the loop ends or when the caller disposes the
                // enumerator early, as a foreach that breaks does.
                if (cursor != null) {
                    Marshal.ReleaseComObject(cursor);
                }
            }
        } 
        
        /// <summary>
        /// When layerName is null, the layer is named after the class's alias.
        /// </summary>
        public static IFeatureLayer CreateFeatureLayer(this IFeatureClass featureClass, string layerName = null, bool visible = true) {
            var featureLayer = new FeatureLayerClass {
                FeatureClass = featureClass,
                Name = layerName ?? featureClass.AliasName,
                Visible = visible
            };

            return featureLayer;
        }
        
        private static string GetAvailableDatasetName(IWorkspace workspace, string name, esriDatasetType datasetType) {
            // Tries the name itself first, then name_0, name_1 and so on, each passed through
            // CorrectDatasetName, and returns the first one that does not exist. Evaluation is
            // lazy, so the search stops at the first free name. For example, with Roads taken and
            // Roads_0 free, Roads_0 is returned, provided correction leaves it unchanged.
            return new[] { name }
                .Concat(Enumerable.Range(0, int.MaxValue)
                    .Select(x => DatasetUtils.CorrectDatasetName(workspace, string.Concat(name, "_", x), true)))
                .Where(x => !DatasetUtils.NameExists(workspace, datasetType, x))
                .FirstOrDefault();
        }
    }
}
