/*
 * Extracts one feature layer into an output workspace: it creates or reuses a target feature
 * class, loads the source features into it through a GeometryClipConverter, and rebuilds a layer
 * that points at the copy. ResolveOutputTarget is the entry point. It either opens an existing
 * class for replica layers or calls _PrepareLayer, which builds the fields, creates the class,
 * copies subtypes and domains, and loads the rows. It then clones the source layer and remaps its
 * field references and renderer. Created classes are kept in a static cache keyed by data source
 * path, so several layers over the same source share one output class, while domain and feature
 * dataset caches are kept per instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using BriteTra.ExtractMap;
using Resource = BriteTra.Resources.Resource;

namespace IxdaVan
{
	/// <summary>
	/// Builds the target class and output layer for a single source feature layer, using the base
	/// class's sourceLayer, Model, Workspace and Cancellation.
	/// </summary>
	class FeatureLayerExtractor2 : LayerExtractBase
	{
		/// <summary>
		/// Static, so it is shared by every extractor in the process: a second layer with the same
		/// data source path reuses the first layer's feature class and field mappings instead of
		/// creating another copy.
		/// </summary>
		static readonly Dictionary<string, CachedExtraction> _cacheInfos = new Dictionary<string, CachedExtraction>();

		/// <summary>
		/// Holds the result of ExtractFeatures; a negative value means it has not run yet or did
		/// not yield a usable value, so the next call runs it again.
		/// </summary>
		private int _fieldIndexForSubOrDomain = -1;
		/// <summary>
		/// Passed to the converter's SetTotalSteps in _PrepareLayer; it stays -1 unless SetTargetId
		/// is called first.
		/// </summary>
		private int _targetId = -1;
		/// <summary>
		/// Keyed by domain and workspace so that a domain used by several fields or subtypes is
		/// copied into the output workspace at most once per key.
		/// </summary>
		private IDictionary<DomainWorkspaceKey, IDomain> _domainCacheInfos = new Dictionary<DomainWorkspaceKey, IDomain>();
		private IDictionary<DatasetWorkspaceKey, IFeatureDataset> _featurdatasetCacheInfos = new Dictionary<DatasetWorkspaceKey, IFeatureDataset>();

		/// <summary>
		/// Extraction results cached by the data source path of the layer.
		/// </summary>
		public static Dictionary<string, CachedExtraction> ExtractionCacheByPath
		{
			get { return _cacheInfos; }
		}

		/// <summary>
		/// Result of creating one target feature class, which later layers that share the source
		/// path reuse.
		/// </summary>
		public class CachedExtraction
		{
            #region Member
            /// <summary>
            /// For each target field, the index of the matching source field; _CopySubtypes reads
            /// it in the order of the target's fields.
            /// </summary>
            List<int> _fieldIndexMapping = new List<int>();
			List<FieldCorrection> _fieldCorrections = new List<FieldCorrection>();
            IFeatureClass _featureClass;
            #endregion
            #region Properties
            public List<int> FieldIndexes 
			{
				get { return _fieldIndexMapping; }
				set { _fieldIndexMapping = value; }
			}

            public List<FieldCorrection> FieldCorrections 
			{
				get { return _fieldCorrections; }
				set { _fieldCorrections = value; }
			}

            public IFeatureClass FeatureClass
            {
                get
                {
                    return _featureClass;
                }
                set
                {
                    _featureClass = value;
                }
            }
            #endregion
        }

		/// <summary>
		/// Only passes its arguments to the base class; all state is built lazily by the methods
		/// below.
		/// </summary>
		public FeatureLayerExtractor2(
			ILayer layer,
			ExtractMapModel model,
			IApplication app,
			IWorkspace workspace,
			ITrackCancel trackCancel) :
			base(
			layer,
			model,
			app,
			workspace,
			trackCancel)
		{
		}

		/// <summary>
		/// Domains copied into the output workspace.
		/// </summary>
		public IDictionary<DomainWorkspaceKey, IDomain> DomainCache
		{
			// Settable so several extractors can share one domain cache and avoid copying the same
			// domain twice into a workspace.
			get { return _domainCacheInfos; }
			set { _domainCacheInfos = value; }
		}

        /// <summary>
        /// Feature datasets used in the output workspace.
        /// </summary>
        public IDictionary<DatasetWorkspaceKey, IFeatureDataset> DatasetCache
        {
            get { return _featurdatasetCacheInfos; }
            set { _featurdatasetCacheInfos = value; }
        }

		/// <summary>
		/// Runs the converter's Execute2 over the layer's features once and returns the cached
		/// value on later calls. Unlike _PrepareLayer, it sets no output table or field mapping.
		/// </summary>
		public int ExtractFeatures()
		{
			if (_fieldIndexForSubOrDomain < 0)
			{
				var fc = ((IFeatureLayer)sourceLayer).FeatureClass;
				ISpatialFilter filter = new SpatialFilterClass();
				IGeometry boundaryPrjGeometry = null;
				// With Wktext as the extraction area no boundary is projected, so the filter keeps
				// no geometry and the cursor geometry stays null.
				if (Model.ExtractionArea != ExtractionAreaType.Wktext)
				{
					boundaryPrjGeometry = GeometryUtils.CloneAndProject(Model.BoundaryGeometry,
																		((IGeoDataset)sourceLayer).SpatialReference);
					filter.Geometry = boundaryPrjGeometry;
					filter.GeometryField = fc.ShapeFieldName;
					// Clipping, or any non-polygon class, needs only intersection. Polygons kept
					// whole use the relation pattern instead, which requires the interiors to
					// intersect, so a polygon that only touches the boundary along an edge is left
					// out.
					if (Model.IsClipFeatures || fc.ShapeType != esriGeometryType.esriGeometryPolygon)
						filter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
					else
					{
						filter.SpatialRel = esriSpatialRelEnum.esriSpatialRelRelation;
						filter.SpatialRelDescription = "T********";
					}
				}

				var fcDef = sourceLayer as IFeatureLayerDefinition;
				var filterDefinition = !string.IsNullOrEmpty(fcDef?.DefinitionExpression);
				string originalDefinitionExpression = string.Empty;
				// The definition query is cleared while the converter is built, then restored, so
				// that the converter's own filter is not combined with the layer's query.
				if (filterDefinition)
				{
					originalDefinitionExpression = fcDef.DefinitionExpression;
					fcDef.DefinitionExpression = string.Empty;
				}
				// The boundary is handed to the converter as a clip geometry only when clipping is
				// on; otherwise features are kept whole and only the filter selects them.
				var geometryForCursor = Model.IsClipFeatures && Model.ExtractionArea != ExtractionAreaType.Wktext
											? boundaryPrjGeometry
											: null;
				var table = (IAttributeTable)sourceLayer;
				var selectionSet = fcDef?.DefinitionSelectionSet;
				if(selectionSet != null)
				{
					// A non-empty definition selection set makes the converter read a plain layer
					// over the whole feature class, not the restricted source layer.
					if(selectionSet.Count != 0)
					{
						table = new FeatureLayerClass { FeatureClass = fc };
					}
				}

                var opt = new GeometryClipConverter(table, geometryForCursor,
					Model.IsDropEmptyLayers, false, filter);
				if (filterDefinition)
					fcDef.DefinitionExpression = originalDefinitionExpression;
				// Runs only after the definition expression has been restored, so the layer's
				// query is unchanged whatever Execute2 does.
				_fieldIndexForSubOrDomain = opt.Execute2(Cancellation);
			}
			return _fieldIndexForSubOrDomain;
		}

		public void SetTargetId(int targetId)
		{
			_targetId = targetId;
		}

		/// <summary>
		/// Returns the layer to add to the output map, or null when the source is not a feature
		/// layer with a table, or when no target class could be found or created. It may also throw
		/// UserCancelException if the user cancels.
		/// </summary>
		public override ILayer ResolveOutputTarget(
			out string nameOverride,
			out IWorkspace workspaceOverride)
		{
			// Out values are set first so that every early return leaves them defined;
			// nameOverride changes only when a new class is created.
			nameOverride = string.Empty;
			workspaceOverride = null;
			var sourceTable = GetLayerTable(sourceLayer);
			if (sourceTable == null)
				return null;
			var oBaseLayer = sourceLayer as IFeatureLayer;
			if (oBaseLayer == null)
				return null;

			var fieldIndexMapping = new List<int>();
			var fieldCorrections = new List<FieldCorrection>();
			workspaceOverride = Workspace;
			IFeatureClass targetFc = null;
			var sourceFc = oBaseLayer.FeatureClass;

			// Layers marked for replication expect a class with the same unqualified name to
			// already exist in the output workspace; only its field index mapping is built here.
			if (Model.CreateReplica
				&& (Model.LayersForReplicate != null)
				&& Model.LayersForReplicate.Any()
				&& Model.LayersForReplicate.Contains(sourceLayer))
			{
				var datasetName = DatasetUtils.GetUnqualifiedDatasetName(((IDataset)sourceFc).Workspace, ((IDataset)sourceFc).Name);
				var targetName = DatasetUtils.GetDatasetName(workspaceOverride, esriDatasetType.esriDTFeatureClass, datasetName);
				// The assignment inside the condition leaves targetFc null when the name is
				// missing or does not open as a feature class, which leads to the null return
				// below.
				if (targetName != null && (targetFc = ((IName)targetName).Open() as IFeatureClass) != null)
				{
					_PrepareFields(sourceTable, (ITable)targetFc, fieldIndexMapping);
				}
			}
			else
			{
				//prepare cache info
				var dataSourceFullPath = XtGpUtilities.GetDataSourceFullPath(oBaseLayer as IDataLayer);
				CachedExtraction cacheInfo;
				// The lookup is by full data source path. If the class is created and the
				// converter reports IsComplete, a null class is cached under that path, and later
				// layers with the same path also return null.
				if (!ExtractionCacheByPath.TryGetValue(dataSourceFullPath, out cacheInfo))
				{
					cacheInfo = new CachedExtraction();
					cacheInfo.FeatureClass = _PrepareLayer(
						ref nameOverride,
						oBaseLayer,
						cacheInfo.FieldIndexes,
						cacheInfo.FieldCorrections);
					ExtractionCacheByPath[dataSourceFullPath] = cacheInfo;
				}
				targetFc = cacheInfo.FeatureClass;
				fieldCorrections = cacheInfo.FieldCorrections;
				fieldIndexMapping = cacheInfo.FieldIndexes;
			}

			if (targetFc == null)
				return null;

			// Null when representations are not licensed or copying failed; the renderer code
			// below checks for that case.
			var representationMapping = _CopyRepresentations(targetFc, sourceFc, fieldIndexMapping);
			var errorMessage = string.Empty;
			IGeoFeatureLayer outputLayer = null;
			try
			{
				// Field corrections become a map from the lowercased old name to the new name. A
				// duplicate old name makes Dictionary.Add throw, which ends in the general catch
				// below as an error message.
				var transformation = new TableTransformationInfo(
					sourceTable,
					(ITable)targetFc,
					fieldIndexMapping,
					fieldCorrections.Aggregate(
						new Dictionary<string, string>(),
						(dict, correction) =>
						{
							dict.Add(correction.OldFieldName.ToLower(), correction.NewFieldName);
							return dict;
						}));
				var relationshipRemoved = false;
				// A copy through the persist stream is tried first, with IClone as the fallback.
				// The copy keeps the source's symbology, labels and settings, which are then
				// remapped to the target.
				object layerCopy = ArcGisExtensions.CopyPersistStream((IPersistStream)oBaseLayer);
				if (layerCopy == null)
					layerCopy = ((IClone)oBaseLayer).Clone();
				outputLayer = layerCopy as IGeoFeatureLayer;
				if (outputLayer == null)
					throw new Exception(StringLookup.Decrypt("", 63300) + oBaseLayer.Name);

				var targetSyntax = (ISQLSyntax)Workspace;
				var sourceSyntax = ((IDataset)sourceFc).Workspace as ISQLSyntax;
				var layerDefinition = outputLayer as IFeatureLayerDefinition;
				// The definition expression is rewritten for the target workspace's SQL syntax and
				// renamed fields. A relationship class join is dropped because it refers to the
				// source workspace.
				if (layerDefinition != null)
				{
					layerDefinition.DefinitionExpression = FieldExtensions.ApplyFieldCorrections(
						sourceSyntax, targetSyntax, layerDefinition.DefinitionExpression, fieldCorrections, true);
					if (layerDefinition.RelationshipClass != null)
					{
						layerDefinition.RelationshipClass = null;
						relationshipRemoved = true;
					}
				}
				// Rebinding happens before metadata copying and renderer fixes, which read the
				// output layer's data source.
				outputLayer.FeatureClass = targetFc;

				Utilities2.CopyMetadata(
					((IDataset)oBaseLayer).FullName as IMetadata,
					((IDataset)outputLayer).FullName as IMetadata);

				var sourceGeoLayer = oBaseLayer as IGeoFeatureLayer;
				if (sourceGeoLayer != null)
				{
					var sourceRepresentationRenderer = sourceGeoLayer.Renderer as IRepresentationRenderer;
					if (sourceRepresentationRenderer != null)
					{
						try
						{
							// Representation renderers are kept only when licensed, the target
							// workspace supports extensions and the representation was copied
							// under a known name. A failure here is logged and does not stop the
							// extraction.
							if (RepresentationHelper.IsLicensed() && workspaceOverride is IWorkspaceExtensionManager)
							{
								var representationName = ((IDataset)sourceRepresentationRenderer.RepresentationClass).Name;
								var outputRepresentationRenderer = (IRepresentationRenderer)outputLayer.Renderer;
								string targetRepresentationName;
								if (representationMapping != null
									&& representationMapping.TryGetValue(representationName, out targetRepresentationName))
								{
									var representationClass = RepresentationHelper.GetRepresentationClass(targetFc, targetRepresentationName);
									if (representationClass != null)
										outputRepresentationRenderer.RepresentationClass = representationClass;
									outputLayer.Renderer = (IFeatureRenderer)outputRepresentationRenderer;
								}
							}
						}
						catch (Exception ex)
						{
							Logger.Error(ex, StringLookup.Decrypt("", 59772));
						}
					}
				}

				// Shortcut: if no join was removed, no field needs renaming or adjusting, and both
				// workspaces come from the same factory class, the cloned layer is used as it is.
				// Otherwise every field reference below is remapped.
				if (!relationshipRemoved
					&& !transformation.IsAdjustmentRequired()
					&& ((IUID)((IDataset)oBaseLayer).Workspace.WorkspaceFactory.GetClassID()).Compare(
						Workspace.WorkspaceFactory.GetClassID()))
				{
					return outputLayer;
				}

				var tableDefinition = outputLayer as ITableDefinition;
				if (tableDefinition != null && !string.IsNullOrEmpty(tableDefinition.DefinitionExpression))
				{
					tableDefinition.DefinitionExpression = FieldExtensions.ApplyFieldCorrections(
						sourceSyntax, targetSyntax, tableDefinition.DefinitionExpression, fieldCorrections, true);
				}

				// Hotlink, time, display and label fields are all mapped through the
				// transformation, so a field renamed in the output (for example a name the target
				// format shortens) is still found.
				var hotlinkContainer = outputLayer as IHotlinkContainer;
				if (hotlinkContainer != null)
				{
					var hotlinkField = hotlinkContainer.HotlinkField;
					if (!string.IsNullOrEmpty(hotlinkField))
						hotlinkContainer.HotlinkField = transformation.FindOutputField(hotlinkField);
				}

				// Annotation stays on only if the source is a geo feature layer showing it;
				// otherwise the annotation loop below is skipped.
				outputLayer.DisplayAnnotation = sourceGeoLayer != null && sourceGeoLayer.DisplayAnnotation;

				var sourceTimeDefinition = oBaseLayer as ITimeTableDefinition;
				if (sourceTimeDefinition != null)
				{
					var outputTimeDefinition = outputLayer as ITimeTableDefinition;
					if (outputTimeDefinition != null)
					{
						outputTimeDefinition.StartTimeFieldName = string.IsNullOrEmpty(sourceTimeDefinition.StartTimeFieldName)
							? string.Empty
							: transformation.FindOutputField(sourceTimeDefinition.StartTimeFieldName);
						outputTimeDefinition.EndTimeFieldName = string.IsNullOrEmpty(sourceTimeDefinition.EndTimeFieldName)
							? string.Empty
							: transformation.FindOutputField(sourceTimeDefinition.EndTimeFieldName);
					}
				}

				var displayField = oBaseLayer.DisplayField;
				if (!string.IsNullOrEmpty(displayField))
				{
					var currentDisplayField = outputLayer.DisplayField;
					var newDisplayField = transformation.FindOutputField(displayField);
					// The compare ignores case. An exception from setting the display field is
					// swallowed, so a field the target cannot use leaves the cloned value in
					// place.
					if (currentDisplayField == null
						|| string.Compare(currentDisplayField, newDisplayField, StringComparison.OrdinalIgnoreCase) != 0)
					{
						try
						{
							outputLayer.DisplayField = newDisplayField;
						}
						catch
						{
						}
					}
				}

				// Copies per-field layer settings through the same index mapping used for the
				// data, so they land on the matching target fields.
				Utilities2.CopyFieldSettings(fieldIndexMapping, (ITableFields)oBaseLayer, (ITableFields)outputLayer);

				if (outputLayer.DisplayAnnotation)
				{
					var annotationProperties = outputLayer.AnnotationProperties;
					for (int index = 0, count = annotationProperties.Count; index < count; index++)
					{
						try
						{
							IAnnotateLayerProperties properties;
							IElementCollection placedElements;
							IElementCollection unplacedElements;
							// Each label class is fixed separately: the label expression is
							// corrected without the last flag, the where clause with it. A failure
							// on one class skips only that class.
							annotationProperties.QueryItem(index, out properties, out placedElements, out unplacedElements);
							var labelProperties = (ILabelEngineLayerProperties)properties;
							labelProperties.Expression = FieldExtensions.ApplyFieldCorrections(
								sourceSyntax, targetSyntax, labelProperties.Expression, fieldCorrections, false);
							properties.WhereClause = FieldExtensions.ApplyFieldCorrections(
								sourceSyntax, targetSyntax, properties.WhereClause, fieldCorrections, true);
						}
						catch
						{
						}
					}
				}

				// If the renderer cannot be converted for the new fields, the default renderer of
				// a fresh layer over the source class is used, so the output always has a renderer
				// when the source has one.
				if (sourceGeoLayer != null)
				{
					var sourceRenderer = sourceGeoLayer.Renderer;
					if (sourceRenderer != null)
					{
						var rendererConverter = new RendererConverter();
						var outputRenderer = rendererConverter.ConvertRenderer(sourceRenderer, transformation);
						if (outputRenderer == null)
							outputRenderer = new FeatureLayerClass { FeatureClass = sourceFc }.Renderer;
						outputLayer.Renderer = outputRenderer;
					}
				}
			}
			catch (UserCancelException)
			{
				// Cancellation is rethrown before the general catch so it is never reported as an
				// extraction error.
				throw;
			}
			catch (Exception ex)
			{
				Logger.Error(ex, StringLookup.Decrypt("", 60361));
				// An exception without a message still yields a non-empty text, which is what the
				// finally block checks.
				errorMessage = string.IsNullOrEmpty(ex.Message) ? Resource.UnknownException : ex.Message;
			}
			finally
			{
				// Only errors caught above reach this block. Silent mode drops the layer;
				// otherwise Yes keeps a bare layer over the target class (creating one if the
				// clone failed), No drops it, and Cancel aborts the extraction.
				if (!string.IsNullOrEmpty(errorMessage))
				{
					if (Model.SilentExtraction)
					{
						outputLayer = null;
					}
					else
					{
						switch (MessageBox.Show(
							string.Format(Resource.RendererExtractionFailed, oBaseLayer.Name, errorMessage),
							Resource.IxdaVanName,
							MessageBoxButton.YesNoCancel,
							MessageBoxImage.Hand))
						{
							case MessageBoxResult.Yes:
								if (outputLayer == null)
									outputLayer = new FeatureLayerClass { Name = oBaseLayer.Name };
								outputLayer.FeatureClass = targetFc;
								break;
							case MessageBoxResult.No:
								outputLayer = null;
								break;
							default:
								throw new UserCancelException();
						}
					}
				}
			}
			return outputLayer;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="destinationTable"></param>
		/// <param name="sourceTable"></param>
		/// <param name="fieldIndexMapping"></param>
		private void _PrepareFields(
			ITable destinationTable,
			ITable sourceTable,
			List<int> fieldIndexMapping)
		{
			// The list is cleared so entries are never appended to old ones. It stays empty if
			// either table has no fields.
			fieldIndexMapping.Clear();
			var destinationFields = destinationTable.Fields;
			var sourceFields = sourceTable.Fields;
			if (destinationFields == null || sourceFields == null)
				return;

			// For each field of the second table, the matching index in the first table is found.
			// An object ID maps to that table's OID field, geometry maps to its shape field (or -1
			// if it is not a feature class), and any other field is matched by name, giving -1
			// when it is missing.
			for (int destinationIndex = 0; destinationIndex < sourceFields.FieldCount; destinationIndex++)
			{
				fieldIndexMapping.Add(
					string.Compare(
						sourceFields.get_Field(destinationIndex).Type.ToString(),
						"esriFieldTypeOID",
						StringComparison.OrdinalIgnoreCase) == 0
						? destinationFields.FindField(destinationTable.OIDFieldName)
						: (string.Compare(
							sourceFields.get_Field(destinationIndex).Type.ToString(),
							"esriFieldTypeGeometry",
							StringComparison.OrdinalIgnoreCase) == 0
							   ? (destinationTable is IFeatureClass
								   ? destinationFields.FindField(((IFeatureClass)destinationTable).ShapeFieldName)
								   : -1)
							   : destinationFields.FindField(sourceFields.get_Field(destinationIndex).Name)));
			}
		}

		/// <summary>
		/// Creates the target feature class, copies subtypes and loads features into it. It fills
		/// the two caller lists, sets nameOverride, and returns null when the converter reports
		/// IsComplete.
		/// </summary>
		private IFeatureClass _PrepareLayer(
			ref string nameOverride,
			IFeatureLayer featureLayer,
			List<int> fieldIndexMapping,
			List<FieldCorrection> fieldCorrections)
		{
			var fieldMapping = new List<ConversionInfo>();
			var sourceFc = featureLayer.FeatureClass;
			// Builds the output field set and, as side effects, the per-field conversion list, the
			// index mapping and the renames, copying domains through DomainCache.
			var fields = BuildOutputFields(featureLayer, fieldMapping, fieldIndexMapping, fieldCorrections, DomainCache);
			// A unique name keeps the new class from clashing with a class already created in the
			// output workspace, for example one from another layer.
			var tableName = MakeUniqueTableName(((IDataset)sourceFc).Name);
			// The search takes the first geometry field from index 0; the output fields are
			// expected to contain one.
			var shapeFieldIndex = FieldExtensionMethods.FindFieldByType(fields, esriFieldType.esriFieldTypeGeometry, 0);
			var shapeField = fields.get_Field(shapeFieldIndex);
			ISpatialReference spatialReference = null;
			var geometryType = esriGeometryType.esriGeometryNull;
			var geometryDef = shapeField.GeometryDef;
			if (geometryDef != null)
			{
				geometryType = geometryDef.GeometryType;
				spatialReference = geometryDef.SpatialReference;
				// A low-precision spatial reference is upgraded only when the target workspace
				// supports high precision. The geometry definition is edited in place, but the
				// original reference is the one passed to CreateFeatureClass.
				if (spatialReference != null
					&& !SoldeVik.Utils.AL.SpatialReference.IsHighPrecisionSpatialReference(spatialReference)
					&& WorkspaceExtensions.SupportsHighPrecision(Workspace))
				{
					((IGeometryDefEdit)geometryDef).SpatialReference =
						SoldeVik.Utils.AL.SpatialReference.ConvertSpatialReferenceFromLowToHighPrecision(spatialReference, -1, 0, 0);
				}
			}

			object container = Workspace;
			// Shapefiles cannot live in feature datasets, so for that format the class is created
			// directly in the workspace. Otherwise the source's dataset is reused or created
			// through DatasetCache.
			if (sourceFc.FeatureDataset != null && Model.OutputFormat != GxTableType.Shapefile)
			{
				var featureDataset = GetOrCacheFeatureDataset(
					((IDataset)sourceFc).Workspace as IFeatureWorkspace,
					(IFeatureWorkspace)Workspace,
					sourceFc.FeatureDataset,
					DatasetCache);
				if (featureDataset != null)
					container = featureDataset;
			}

			var targetFc = FeatureClassUtils.CreateFeatureClass(
				container, tableName, spatialReference, esriFeatureType.esriFTSimple, geometryType, fields, true);
			if (targetFc == null)
				throw new Exception(Resource.CannotCreateFeatureClass);

			// The alias is copied under a schema lock only when it differs from the generated
			// table name.
			if (!string.Equals(sourceFc.AliasName, tableName, StringComparison.Ordinal))
			{
				var schemaEdit = targetFc as IClassSchemaEdit;
				if (schemaEdit != null)
				{
					using (new SchemaLockScope(targetFc as ISchemaLock))
					{
						schemaEdit.AlterAliasName(sourceFc.AliasName);
					}
				}
			}
			nameOverride = ArcGisExtensions.GetFileName(tableName, false);

			// Subtypes and their domains must be set before rows are loaded, using the index
			// mapping filled by BuildOutputFields.
			_CopySubtypes(targetFc, featureLayer, fieldIndexMapping);

			// Same filter and definition handling as in ExtractFeatures, but the shape field name
			// is taken from the target class.
			ISpatialFilter filter = new SpatialFilterClass();
			IGeometry boundaryPrjGeometry = null;
			if (Model.ExtractionArea != ExtractionAreaType.Wktext)
			{
				boundaryPrjGeometry = GeometryUtils.CloneAndProject(Model.BoundaryGeometry,
																	((IGeoDataset)featureLayer).SpatialReference);
				filter.Geometry = boundaryPrjGeometry;
				filter.GeometryField = targetFc.ShapeFieldName;
				if (Model.IsClipFeatures || targetFc.ShapeType != esriGeometryType.esriGeometryPolygon)
					filter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
				else
				{
					filter.SpatialRel = esriSpatialRelEnum.esriSpatialRelRelation;
					filter.SpatialRelDescription = "T********";
				}
			}

			var fcDef = featureLayer as IFeatureLayerDefinition;
			var filterDefinition = !string.IsNullOrEmpty(fcDef?.DefinitionExpression);
			string originalDefinitionExpression = string.Empty;
			if (filterDefinition)
			{
				originalDefinitionExpression = fcDef.DefinitionExpression;
				fcDef.DefinitionExpression = string.Empty;
			}
			var geometryForCursor = Model.IsClipFeatures && Model.ExtractionArea != ExtractionAreaType.Wktext
										? boundaryPrjGeometry
										: null;
			var table = (IAttributeTable)featureLayer;
			var selectionSet = fcDef?.DefinitionSelectionSet;
			if (selectionSet != null)
			{
				if (selectionSet.Count != 0)
				{
					table = new FeatureLayerClass { FeatureClass = sourceFc };
				}
			}

			var opt = new GeometryClipConverter(table, geometryForCursor,
				Model.IsDropEmptyLayers, false, filter);
			// Unlike ExtractFeatures, the converter is given an output table and field mapping, so
			// it writes the selected features into the new class.
			opt.OutputTable = (ITable)targetFc;
			opt.FieldMapping = fieldMapping.ToArray();
			opt.SetTotalSteps(_targetId);
			opt.Run(Cancellation, null);
			if (opt.IsComplete)
				return null;

			// This restore is skipped when the method returns null above.
			if (filterDefinition)
				fcDef.DefinitionExpression = originalDefinitionExpression;
			// Shapefile output gets its spatial index after loading.
			if (Model.OutputFormat == GxTableType.Shapefile)
				FeatureClassUtils.CreateSpatialIndex(targetFc);
			return targetFc;
		}

		/// <summary>
		/// Copies subtype definitions and the per-subtype defaults and domains of numeric fields
		/// from the source table to the target class. It returns early if the target does not
		/// support subtypes.
		/// </summary>
		private void _CopySubtypes(
			IFeatureClass targetFc,
			IFeatureLayer featureLayer,
			List<int> fieldIndexMapping)
		{
			var sourceTable = GetLayerTable(featureLayer);
			var sourceSubtypes = sourceTable as ISubtypes;
			var targetSubtypes = targetFc as ISubtypes;
			if (targetSubtypes == null)
				return;

			var sourceWorkspace = ((IDataset)featureLayer.FeatureClass).Workspace;
			var targetDomains = ((IDataset)targetFc).Workspace as IWorkspaceDomains;
			// If the source has no subtypes, the field loop below adds no defaults or domains.
			var hasSubtype = sourceSubtypes != null && sourceSubtypes.HasSubtype;
			if (hasSubtype)
			{
				targetSubtypes.SubtypeFieldName = sourceSubtypes.SubtypeFieldName;
				targetSubtypes.DefaultSubtypeCode = sourceSubtypes.DefaultSubtypeCode;
			}

			// The local copy lets the field loop visit each subtype code once per field.
			var subtypes = new Dictionary<int, string>();
			foreach (var subtype in EnumerateSubtypes(sourceSubtypes))
			{
				subtypes.Add(subtype.Key, subtype.Value);
				targetSubtypes.AddSubtype(subtype.Key, subtype.Value);
			}

			var sourceFields = sourceTable.Fields;
			var targetFields = targetFc.Fields;
			// Target field i is paired with source field fieldIndexMapping[i], so the mapping must
			// be in the target's field order.
			var fieldCount = fieldIndexMapping.Count;
			for (var i = 0; i < fieldCount; i++)
			{
				var targetField = targetFields.get_Field(i);
				var sourceField = sourceFields.get_Field(fieldIndexMapping[i]);
				if (!(IsNumericField(targetField) & hasSubtype))
					continue;

				foreach (var subtypeEntry in subtypes)
				{
					// A default value is copied only for subtypes that have a domain on this
					// field. The domain is looked up by the target field name, while the default
					// is read by the source field name.
					var domain = sourceSubtypes.get_Domain(subtypeEntry.Key, targetField.Name);
					if (domain == null)
						continue;

					targetSubtypes.set_DefaultValue(
						subtypeEntry.Key,
						targetField.Name,
						sourceSubtypes.get_DefaultValue(subtypeEntry.Key, sourceField.Name));
					// Domains go through DomainCache so each is copied once per workspace key; if
					// copying yields null, the subtype keeps no domain on that field.
					var targetDomain = GetOrCopyDomain(sourceWorkspace, targetDomains, domain, DomainCache);
					if (targetDomain != null)
						targetSubtypes.set_Domain(subtypeEntry.Key, targetField.Name, targetDomain);
				}
			}
		}

		/// <summary>
		/// Returns the names of representations copied to the target, or null when unlicensed or on
		/// error; errors are logged, not thrown.
		/// </summary>
		private static IDictionary<string, string> _CopyRepresentations(
			IFeatureClass targetFeatureClass,
			IFeatureClass sourceFeatureClass,
			List<int> fieldIndexMapping)
		{
			try
			{
				if (RepresentationHelper.IsLicensed())
					return RepresentationHelper.CopyRepresentations(sourceFeatureClass, targetFeatureClass, fieldIndexMapping);
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "xmi5aMLwLNuUXVzp9SNU1g==");
			}
			return null;
		}

		/// <summary>
		/// Removes the feature class with the given name from the workspace.
		/// </summary>
		/// <param name="fileName">Name of the feature class</param>
		/// <param name="workspace"></param>
		public static void RemoveCachedDataset(string fileName, IWorkspace workspace)
		{
			// A null workspace makes this a no-op; otherwise the named feature class is removed
			// forcibly.
			if (workspace != null)
			{
				DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTFeatureClass, fileName);
			}
		}
	}
}
