/*
 * Copies a layer's features into a target workspace, limited to the model's extraction area and
 * optionally clipped to it. ExtractFeatures only counts the features the current settings would
 * select, while ResolveOutputTarget treats the source as an annotation layer, creates a matching
 * output annotation class, loads features into it through a GeometryClipConverter and then carries
 * definition queries, hotlinks, time fields, field settings and metadata across. Both methods
 * build the same boundary-based spatial filter. ExtractFeatures caches its count, and SetBatchSize
 * should run before ResolveOutputTarget so the converter gets a real step total. The static
 * helpers add schema fields, realign field mappings after schema changes, create annotation layers
 * and remove datasets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;

using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using BriteTra.ExtractMap;
using BriteTra.Resources;

namespace IxdaVan
{
    internal class FeatureLayerExtractor : LayerExtractBase
    {
        /// <summary>
        /// Holds -1 until ExtractFeatures has run once; after that the cached count is returned
        /// even if the model changes.
        /// </summary>
        private int featureCount = -1;
        /// <summary>
        /// Stays -1 until SetBatchSize is called; ResolveOutputTarget passes it unchanged to the
        /// converter's SetTotalSteps.
        /// </summary>
        private int batchSize = -1;
        /// <summary>
        /// Cache of domains keyed by domain and workspace, handed to BuildOutputFields so output
        /// fields can reuse domains already resolved.
        /// </summary>
        private IDictionary<DomainWorkspaceKey, IDomain> domains = new Dictionary<DomainWorkspaceKey, IDomain>();
        /// <summary>
        /// Cache of output feature datasets, filled by GetOrCacheFeatureDataset so several classes
        /// from one source dataset map to one target dataset.
        /// </summary>
        private IDictionary<DatasetWorkspaceKey, IFeatureDataset> datasets = new Dictionary<DatasetWorkspaceKey, IFeatureDataset>();
        public FeatureLayerExtractor(ILayer layer, BriteTra.ExtractMap.ExtractMapModel model, IApplication application, IWorkspace workspace, ITrackCancel trackCancel) : base(layer, model, application, workspace, trackCancel)
        {
        }
        #region Properties
        public IDictionary<DomainWorkspaceKey, IDomain> Domains
        {
            get
            {
                return domains;
            }
            // Assigning replaces the whole cache, which lets a caller supply a dictionary it
            // already holds instead of the empty one created with the field.
            set
            {
                domains = value;
            }
        }
        public IDictionary<DatasetWorkspaceKey, IFeatureDataset> Datasets
        {
            get
            {
                return datasets;
            }
            // Like Domains, the setter swaps the entire dictionary rather than merging entries.
            set
            {
                datasets = value;
            }
        }

        #endregion
        /// <summary>
        /// Returns the number of features the converter reports for the current extent settings,
        /// computing it only on the first call.
        /// </summary>
        public int ExtractFeatures()
        {
            if (featureCount < 0)
            {
                IFeatureClass featureClass = ((IFeatureLayer)sourceLayer).FeatureClass;
                bool isFullExtent = base.Model.ExtractionArea == ExtractionAreaType.FullExtent;
                ISpatialFilter filter = new SpatialFilterClass();
                IGeometry boundary = null;
                // A full-extent extraction leaves the filter unused: both the clip geometry and
                // the filter passed to the converter are null.
                if (!isFullExtent)
                {
                    // The boundary is projected into the layer's spatial reference so the filter
                    // geometry and the shapes compare in one coordinate system.
                    boundary = SoldeVik.Utils.AL.GeometryUtils.CloneAndProject(base.Model.BoundaryGeometry, ((IGeoDataset)sourceLayer).SpatialReference);
                    filter.Geometry = boundary;
                    filter.GeometryField = featureClass.ShapeFieldName;
                    // Polygons that are not being clipped use a relation-string test instead of a
                    // plain intersect; clipped output and every other shape type use
                    // esriSpatialRelIntersects.
                    if (!base.Model.IsClipFeatures && featureClass.ShapeType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon)
                    {
                        filter.SpatialRel = ESRI.ArcGIS.Geodatabase.esriSpatialRelEnum.esriSpatialRelRelation;
                        filter.SpatialRelDescription = StringLookup.Decrypt("", 61546);
                    }
                    else
                    {
                        filter.SpatialRel = ESRI.ArcGIS.Geodatabase.esriSpatialRelEnum.esriSpatialRelIntersects;
                    }
                }
                // The clip geometry is passed only when clipping is on and the extent is not full;
                // e.g. IsClipFeatures true with a boundary area gives the projected boundary,
                // IsClipFeatures false gives null.
                GeometryClipConverter converter = new GeometryClipConverter((IAttributeTable)sourceLayer, base.Model.IsClipFeatures ? (isFullExtent ? null : boundary) : null, base.Model.IsDropEmptyLayers, false, isFullExtent ? null : filter);
                featureCount = converter.Execute2(base.Cancellation);
            }
            return featureCount;
        }

        /// <summary>
        /// Sets the step total used by the next ResolveOutputTarget run; no range check is made.
        /// </summary>
        public void SetBatchSize(int size)
        {
            batchSize = size;
        }

        /// <summary>
        /// Builds the output annotation class, copies the features and returns the output layer, or
        /// null when any required object is missing, the user declines after a failure, or the
        /// extraction is silent and fails.
        /// </summary>
        public override ILayer ResolveOutputTarget(out string outputName, out IWorkspace outputWorkspace)
        {
            // The out parameters are set first so each early null return leaves them defined.
            outputName = string.Empty;
            outputWorkspace = null;
            // The source layer must be an annotation layer; any other layer type makes this cast
            // throw.
            IAnnotationLayer annotationLayer = (IAnnotationLayer)sourceLayer;
            bool isFullExtent = base.Model.ExtractionArea == ExtractionAreaType.FullExtent;
            ITable sourceTable = GetLayerTable(sourceLayer);
            if (sourceTable == null)
            {
                return null;
            }
            // BuildOutputFields fills these three lists; fieldMapping and fieldIndexes are kept
            // index-aligned, one entry per planned output field, and SyncFieldMappings relies on
            // that.
            List<ConversionInfo> fieldMapping = new List<ConversionInfo>();
            List<int> fieldIndexes = new List<int>();
            List<FieldCorrection> correctFieldName = new List<FieldCorrection>();
            IFields fields = this.BuildOutputFields((ILayer)annotationLayer, fieldMapping, fieldIndexes, correctFieldName, Domains);
            IAnnoClass annoClass = (IAnnoClass)((IClass)annotationLayer).Extension;
            // Each annotation class part (symbol collection, annotation properties, overposter
            // properties) is run through CopyPersistStream only when it is present.
            if (annoClass.SymbolCollection != null)
            {
                ArcGisExtensions.CopyPersistStream((IPersistStream)annoClass.SymbolCollection);
            }
            if (annoClass.AnnoProperties != null)
            {
                ArcGisExtensions.CopyPersistStream((IPersistStream)annoClass.AnnoProperties);
            }
            IOverposterProperties overposterProperties = ((IAnnotationClassExtension)annoClass).OverposterProperties;
            if (overposterProperties != null)
            {
                ArcGisExtensions.CopyPersistStream((IPersistStream)overposterProperties);
            }
            IFeatureClass featureClass1 = ((IFeatureLayer)annotationLayer).FeatureClass;
            if (featureClass1 == null)
                return null;
            // The output name starts from the source dataset name and is made unique in the target
            // so an existing table is not reused.
            outputName = this.MakeUniqueTableName(((IDataset)featureClass1).Name);
            IFeatureDataset featureDataset = null;
            // A target feature dataset is used only when the source class sits in one and the
            // output format is not stand-alone feature classes.
            if (featureClass1.FeatureDataset != null && base.Model.OutputFormat != GxTableType.FeatureClasses)
                featureDataset = this.GetOrCacheFeatureDataset(((IDataset)featureClass1).Workspace as IFeatureWorkspace, (IFeatureWorkspace)base.Workspace, featureClass1.FeatureDataset, Datasets);
            int geometryFieldIndex = SoldeVik.Utils.AL.FieldExtensionMethods.FindFieldByType(fields, esriFieldType.esriFieldTypeGeometry, 0);
            IGeometryDef geometryDef1 = fields.get_Field(geometryFieldIndex).GeometryDef;
            if (geometryDef1 != null)
            {
                ISpatialReference spatialReference1 = geometryDef1.SpatialReference;
                // The output spatial reference is upgraded to high precision only when it is low
                // precision and the target workspace supports high precision; otherwise the source
                // reference is kept.
                if (spatialReference1 != null && !SoldeVik.Utils.AL.SpatialReference.IsHighPrecisionSpatialReference(spatialReference1) && SoldeVik.Utils.AL.WorkspaceExtensions.SupportsHighPrecision(base.Workspace))
                {
                    ((IGeometryDefEdit)geometryDef1).SpatialReference_2 = SoldeVik.Utils.AL.SpatialReference.ConvertSpatialReferenceFromLowToHighPrecision(spatialReference1, -1, 0, 0);
                }
            }

            IAnnotationLayer annotationLayer1 = SoldeVik.Utils.AL.FeatureClassUtils.CreateAnnotationLayer((IAnnotationLayer)sourceLayer, outputName, base.Workspace, featureDataset, geometryDef1);
            
            if (annotationLayer1 == null)
            {
                return null;
            }

            ((ILayer)annotationLayer1).Name = sourceLayer.Name;
            // CreateAnnotationLayer can return a layer without a class; that case is an error
            // rather than a null result.
            IFeatureClass featureClass2 = ((IFeatureLayer)annotationLayer1).FeatureClass;
            if (featureClass2 == null)
            {
                throw new Exception(Resource.CannotCreateFeatureClass);
            }

            // The alias is copied only when it differs from the dataset name, compared
            // case-sensitively.
            if (!string.Equals(featureClass1.AliasName, ((IDataset)featureClass1).Name, StringComparison.Ordinal))
                ((IClassSchemaEdit)featureClass2).AlterAliasName(featureClass1.AliasName);

            // Fields are added before the mapping is synchronized, so SyncFieldMappings sees the
            // final output schema.
            AddMissingFields(fields, annotationLayer1 as ILayer);
            SyncFieldMappings(((IClone)featureClass2.Fields).Clone() as IFields, fields, fieldMapping, fieldIndexes);

            IGeometry geometry = null;
            ISpatialFilter spatialFilter = new SpatialFilterClass();
            // Same filter rules as in ExtractFeatures, but the shape field and shape type come
            // from the new output class while the boundary is still projected into the source
            // layer's reference.
            if (!isFullExtent)
            {
                geometry = SoldeVik.Utils.AL.GeometryUtils.CloneAndProject(base.Model.BoundaryGeometry, ((IGeoDataset)annotationLayer).SpatialReference);
                spatialFilter.Geometry = geometry;
                spatialFilter.GeometryField = featureClass2.ShapeFieldName;
                if (!base.Model.IsClipFeatures && featureClass2.ShapeType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon)
                {
                    spatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelRelation;
                    spatialFilter.SpatialRelDescription = StringLookup.Decrypt("", 61546);
                }
                else
                    spatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
            }

            IFeatureLayerDefinition featureLayerDefinition = annotationLayer as IFeatureLayerDefinition;
            bool hasDefinition = featureLayerDefinition != null && !string.IsNullOrEmpty(featureLayerDefinition.DefinitionExpression);
            string definitionExpression = string.Empty;
            // The source definition query is cleared during the copy, so the converter selects by
            // the spatial filter alone; it is put back only on the path that continues past
            // IsComplete.
            if (hasDefinition)
            {
                definitionExpression = featureLayerDefinition.DefinitionExpression;
                featureLayerDefinition.DefinitionExpression = string.Empty;
            }
            GeometryClipConverter geoprocessorClass = new GeometryClipConverter((IAttributeTable)annotationLayer, base.Model.IsClipFeatures ? (isFullExtent ? null : geometry) : null, base.Model.IsDropEmptyLayers, false, isFullExtent ? null : spatialFilter);
            geoprocessorClass.OutputTable = (ITable)featureClass2;
            geoprocessorClass.FieldMapping = fieldMapping.ToArray();

            ISchemaLock schemaLock = (ISchemaLock)featureClass2;

            IFeatureClassLoad featureClassLoad = null;
            try
            {
                featureClassLoad = featureClass2 as IFeatureClassLoad;
                // Load-only mode needs an exclusive schema lock; the finally block turns it off
                // and returns to a shared lock even when the run throws or is cancelled.
                if (featureClassLoad != null)
                {
                    schemaLock.ChangeSchemaLock(ESRI.ArcGIS.Geodatabase.esriSchemaLock.esriExclusiveSchemaLock);
                    featureClassLoad.LoadOnlyMode = true;
                }
                geoprocessorClass.SetTotalSteps(this.batchSize);

                geoprocessorClass.Run(base.Cancellation, null);
            }
            finally
            {
                if (featureClassLoad != null)
                {
                    featureClassLoad.LoadOnlyMode = false;
                    schemaLock.ChangeSchemaLock(ESRI.ArcGIS.Geodatabase.esriSchemaLock.esriSharedSchemaLock);
                }
            }
            // When the converter reports IsComplete, null is returned and none of the layer
            // settings below are applied.
            if (geoprocessorClass.IsComplete)
            {
                return null;
            }
            if (hasDefinition)
            {
                featureLayerDefinition.DefinitionExpression = definitionExpression;
            }
            if (base.Model.OutputFormat == GxTableType.FeatureClasses)
            {
                // && binds tighter than ||, so this reads Yes, or SameAsSource when the source has
                // an index; e.g. SameAsSource with an unindexed source creates none.
                if (base.Model.CreateSpatialIndex == CreateSpatialIndexType.Yes || base.Model.CreateSpatialIndex == CreateSpatialIndexType.SameAsSource && SoldeVik.Utils.AL.FeatureClassUtils.HasSpatialIndex(featureClass1))
                {
                    SoldeVik.Utils.AL.FeatureClassUtils.CreateSpatialIndex(featureClass2);
                }
            }

            string msg = string.Empty;
            try
            {
                ESRI.ArcGIS.Geodatabase.ITable theOutputTable = (ESRI.ArcGIS.Geodatabase.ITable)featureClass2;

                // Field renames are keyed by the lower-cased old name; two corrections whose old
                // names differ only by case make Add throw, which the general catch below turns
                // into an error message.
                TableTransformationInfo diag_info = new TableTransformationInfo(sourceTable, theOutputTable, fieldIndexes, correctFieldName.Aggregate(new Dictionary<string, string>(), (dict, f) =>
                {
                    dict.Add(f.OldFieldName.ToLower(), f.NewFieldName);
                    return dict;
                }));

                bool relationshipRemoved = false;
                ISQLSyntax theTarget = (ISQLSyntax)base.Workspace;
                ISQLSyntax theSource = ((IDataset)featureClass1).Workspace as ISQLSyntax;
                IFeatureLayerDefinition featureLayerDef = annotationLayer1 as IFeatureLayerDefinition;
                if (featureLayerDef != null)
                {
                    // The output definition query is rewritten for renamed fields and the target
                    // SQL syntax; a joined relationship class is removed and remembered, because
                    // it forces the full settings copy.
                    featureLayerDef.DefinitionExpression = FieldExtensions.ApplyFieldCorrections(theSource, theTarget, featureLayerDef.DefinitionExpression, correctFieldName, true);
                    if (featureLayerDef.RelationshipClass != null)
                    {
                        featureLayerDef.RelationshipClass = null;
                        relationshipRemoved = true;
                    }
                }
                // Shortcut: with no relationship removed and no field adjustments, a source and
                // target of the same workspace factory type return the layer as created. A missing
                // dataset, workspace or factory returns null instead.
                if (!relationshipRemoved && !diag_info.IsAdjustmentRequired())
                {
                    IDataset dataset1 = annotationLayer as IDataset;
                    if (dataset1 == null)
                        return null;
                    IWorkspace workspace1 = dataset1.Workspace;
                    if (workspace1 == null)
                        return null;
                    IWorkspaceFactory workspaceFactory = workspace1.WorkspaceFactory;
                    if (workspaceFactory == null)
                        return null;
                    if (((ESRI.ArcGIS.esriSystem.IUID)workspaceFactory.GetClassID())
                        .Compare(base.Workspace.WorkspaceFactory.GetClassID()))
                        return (ILayer)annotationLayer1;
                }
                // Reached when the shortcut does not apply; the table definition expression gets
                // the same field-name correction.
                ITableDefinition tableDef = annotationLayer1 as ITableDefinition;
                if (tableDef != null)
                {
                    tableDef.DefinitionExpression = FieldExtensions.ApplyFieldCorrections(theSource, theTarget, tableDef.DefinitionExpression, correctFieldName, true);
                }

                IHotlinkContainer hotlinkContainerDef = annotationLayer1 as IHotlinkContainer;
                if (hotlinkContainerDef != null)
                {
                    string hotlinkField = hotlinkContainerDef.HotlinkField;
                    if (!string.IsNullOrEmpty(hotlinkField))
                    {
                        // The hotlink field is renamed to its counterpart in the output table.
                        hotlinkContainerDef.HotlinkField = diag_info.FindOutputField(hotlinkField);
                    }
                }

                // Field settings are copied through fieldIndexes, which SyncFieldMappings has
                // realigned to the output field order.
                Utilities2.CopyFieldSettings(fieldIndexes, (ITableFields)annotationLayer, (ITableFields)annotationLayer1);

                ITimeTableDefinition outputTimeDefinition = annotationLayer1 as ITimeTableDefinition;

                if (outputTimeDefinition != null)
                {
                    ITimeTableDefinition sourceTimeDefinition = annotationLayer as ITimeTableDefinition;
                    if (sourceTimeDefinition != null)
                    {
                        // Empty start or end time field names stay empty; others are translated to
                        // the output field names.
                        outputTimeDefinition.StartTimeFieldName = string.IsNullOrEmpty(sourceTimeDefinition.StartTimeFieldName) ? string.Empty : diag_info.FindOutputField(sourceTimeDefinition.StartTimeFieldName);
                        outputTimeDefinition.EndTimeFieldName = string.IsNullOrEmpty(sourceTimeDefinition.EndTimeFieldName) ? string.Empty : diag_info.FindOutputField(sourceTimeDefinition.EndTimeFieldName);
                    }
                }

                IDataset dataset = (IDataset)annotationLayer;
                IDataset destinationDataset = (IDataset)annotationLayer1;
                // Metadata is copied between the full names of the source and output datasets.
                Utilities2.CopyMetadata((IMetadata)dataset.FullName, (IMetadata)destinationDataset.FullName);
            }
            catch (UserCancelException)
            {
                // Cancellation is rethrown so it reaches the caller instead of being reported as a
                // failed extraction.
                throw;
            }
            catch (Exception ex)
            {
                SoldeVik.IxdaVan.Logging.Logger.Error(ex, StringLookup.Decrypt("", 58224));
                // Any other failure is logged and kept as a message, falling back to the generic
                // resource text when the exception has none.
                msg = string.IsNullOrEmpty(ex.Message) ? Resource.UnknownException : ex.Message;
            }
            if (!string.IsNullOrEmpty(msg))
            {
                // Silent extraction drops the layer without asking.
                if (base.Model.SilentExtraction)
                {
                    annotationLayer1 = null;
                }
                else
                {
                    MessageBoxResult msgResult = System.Windows.MessageBox.Show(string.Format(Resource.RendererExtractionFailed, ((IFeatureLayer)annotationLayer1).Name, (object)msg),
                         Resource.IxdaVanName,
                         MessageBoxButton.YesNoCancel,
                         MessageBoxImage.Hand);

                    if (msgResult == System.Windows.MessageBoxResult.Yes)
                    {
                        // Yes keeps the copied data: a plain annotation layer is built on the new
                        // class with the source name, without the settings that failed to copy.
                        annotationLayer1 = (IAnnotationLayer)new FDOGraphicsLayerClass();
                        ((ILayer)annotationLayer1).Name = ((IFeatureLayer)annotationLayer).Name;
                        ((IFeatureLayer)annotationLayer1).FeatureClass = featureClass2;
                    }
                    else if (msgResult == MessageBoxResult.No)
                    {
                        annotationLayer1 = null;
                    }
                    else
                    {
                        // Cancel, or any other dialog result, stops the whole extraction.
                        throw new UserCancelException();
                    }
                }
            }
            return (ILayer)annotationLayer1;
        }
        /// <summary>
        /// Adds to the layer's class every field of sourceFields whose name is missing there,
        /// skipping geometry and object-ID fields; a null field list does nothing.
        /// </summary>
        public static void AddMissingFields(IFields sourceFields, ILayer layer)
        {
            if (sourceFields == null)
                return;

            IFeatureClass featureClass = ((IFeatureLayer)layer).FeatureClass;
            IFields fields = featureClass.Fields;
            List<IField> missingFields = new List<IField>();
            int fieldCount = sourceFields.FieldCount;
            for (int index = 0; index < fieldCount; ++index)
            {
                // Missing fields are cloned so the class gets its own field objects, not those
                // held by sourceFields.
                if (fields.FindField(sourceFields.get_Field(index).Name) == -1)
                    missingFields.Add(((IClone)sourceFields.get_Field(index)).Clone() as IField);
            }
            if (missingFields.Count <= 0)
                return;
            ISchemaLock schemaLock = featureClass as ISchemaLock;
            try
            {
                // The exclusive lock is taken only when the class supports schema locks; the
                // finally block restores the shared lock, and an exception while adding is caught
                // here and not passed on.
                if (schemaLock != null)
                    schemaLock.ChangeSchemaLock(ESRI.ArcGIS.Geodatabase.esriSchemaLock.esriExclusiveSchemaLock);
                foreach (IField field in missingFields)
                {
                    var fieldType = field.Type;
                    if (fieldType == ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeGeometry)
                        continue;
                    if (fieldType == ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeOID)
                        continue;
                    featureClass.AddField(field);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (schemaLock != null)
                    schemaLock.ChangeSchemaLock(ESRI.ArcGIS.Geodatabase.esriSchemaLock.esriSharedSchemaLock);
            }
        }

        /// <summary>
        /// Realigns the parallel conversions and indexes lists with the fields the output class
        /// really has, using plannedFields (whose positions match the lists) to look up names.
        /// </summary>
        public static void SyncFieldMappings(IFields outputFields, IFields plannedFields, List<ConversionInfo> conversions, List<int> indexes)
        {
            int outputCount = outputFields.FieldCount;
            int plannedCount = plannedFields.FieldCount;
            // When the output has fewer fields than planned, entries whose planned field is absent
            // from the output are removed in place, walking backwards so removals do not shift
            // entries still to be checked; entries with a negative source index are always kept.
            if (outputCount < plannedCount)
            {
                for (int index = conversions.Count - 1; index >= 0; --index)
                {
                    if (conversions[index].Index < 0)
                        continue;
                    if (index >= plannedFields.FieldCount || outputFields.FindField(plannedFields.get_Field(index).Name) == -1)
                    {
                        conversions.RemoveAt(index);
                        indexes.RemoveAt(index);
                    }
                }
                return;
            }
            // Otherwise both lists are rebuilt in output-field order. E.g. planned [OBJECTID,
            // SHAPE, NAME] with indexes [0, 1, 2] and output [OBJECTID, SHAPE, NAME, EXTRA] give
            // indexes [0, 1, 2, -1], and EXTRA gets a conversion with source index -1.
            List<ConversionInfo> fieldMapping = new List<ConversionInfo>((IEnumerable<ConversionInfo>)conversions);
            List<int> list = new List<int>((IEnumerable<int>)indexes);
            conversions.Clear();
            indexes.Clear();
            for (int index1 = 0; index1 < outputFields.FieldCount; ++index1)
            {
                int index2 = plannedFields.FindField(outputFields.get_Field(index1).Name);
                int mappedIndex = index2 == -1 ? -1 : list[index2];
                int sourceIndex = index2 == -1 ? -1 : fieldMapping[index2].Index;
                conversions.Add(new ConversionInfo(sourceIndex));
                indexes.Add(mappedIndex);
            }
        }
        /// <summary>
        /// Creates an annotation class and its layer through the graphics layer factory, using the
        /// geometry definition of the field named like the default annotation shape field; a
        /// factory failure returns null.
        /// </summary>
        public static IAnnotationLayer CreateAnnotationLayer(IFeatureWorkspace featureWorkspace, IFeatureDataset featureDataset, ISymbolCollection2 symbolCollection, IAnnotateLayerPropertiesCollection annotateLayerProperties, IOverposterProperties overposterProperties, double referenceScale, IFields fields, string name)
        {
            IFeatureClassDescription featureClassDescription1 =
                (IFeatureClassDescription) new AnnotationFeatureClassDescriptionClass();
            IField field = fields.get_Field(fields.FindField(featureClassDescription1.ShapeFieldName));
            // The reference scale is stored with meters as units.
            IGraphicsLayerScale graphicsLayerScale = (IGraphicsLayerScale) new GraphicsLayerScaleClass()
            {
                ReferenceScale = referenceScale,
                Units = esriUnits.esriMeters
            };
            IAnnotationLayerFactory annotationLayerFactory =
                (IAnnotationLayerFactory) new FDOGraphicsLayerFactoryClass();
            try
            {
                return annotationLayerFactory.CreateAnnotationLayer(featureWorkspace, featureDataset, name, field.GeometryDef,
                    (IFeatureClass) null, annotateLayerProperties, graphicsLayerScale, (ESRI.ArcGIS.Display.ISymbolCollection) symbolCollection, false, false,
                    false, true, overposterProperties, string.Empty);
            }
            catch (Exception)
            {
                return (IAnnotationLayer) null;
            }
        }

        /// <summary>
        /// Removes a feature class of the given name from the workspace; a null workspace makes
        /// this a no-op.
        /// </summary>
        public static void RemoveDatasetIfExists(string name, IWorkspace workspace)
        {
            if (workspace == null)
                return;
            SoldeVik.Utils.AL.DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTFeatureClass, name);
        }
    }
}
