/*
 * Copies the text annotation of a coverage annotation layer into a newly created annotation
 * feature class, and supplies a key type for caching feature datasets by dataset and workspace.
 * ResolveOutputTarget builds the output fields, creates an empty annotation layer and, with the
 * source layer's definition query suspended, calls ConvertAnnotations. That method maps attribute
 * fields and walks each generated feature and graphic, passing them to AddAnnotationFeature.
 * AddAnnotationFeature creates one annotation class on first use and registers text symbols
 * through PrepareSymbol, AddSymbol and AddAnnotationClass. The symbol-id cache and the annotation
 * class id are per-instance state shared across these calls.
 */
namespace IxdaVan
{
    using System;
    using System.Collections.Generic;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Display;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Framework;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using SoldeVik.Common.Converters;
    using SoldeVik.Utils.Configurator.Configs;
    using SoldeVik.Utils.AL;
    using BriteTra.ExtractMap;
    using BriteTra.Resources;

    internal class AnnotationLayerConverter : LayerExtractBase
    {
        /// <summary>
        /// Maps a source group symbol id (or -1 for elements without one) to the symbol id added to
        /// the target's symbol collection, so each distinct group id adds only one symbol; cleared
        /// at the start of each conversion.
        /// </summary>
        private Dictionary<int, int> symbolIdCache = new Dictionary<int, int>();
        /// <summary>
        /// Index of the single annotation class created in the target; -1 until the first text
        /// element creates it, and it stays -1 if creation fails, so the next element tries again.
        /// </summary>
        private int annotationClassId = -1;

        /// <summary>
        /// Domain cache passed to BuildOutputFields; the setter replaces the whole dictionary, so
        /// callers can share one cache across converters.
        /// </summary>
        private IDictionary<DomainWorkspaceKey, IDomain> domains =
            new Dictionary<DomainWorkspaceKey, IDomain>();

        /// <summary>
        /// Feature dataset cache handed to GetOrCacheFeatureDataset when the source class lives in
        /// a feature dataset.
        /// </summary>
        private IDictionary<DatasetWorkspaceKey, IFeatureDataset> featureDatasets
            = new Dictionary<DatasetWorkspaceKey, IFeatureDataset>();

        public IDictionary<DomainWorkspaceKey, IDomain> Domains
        {
            get { return domains; }
            set { domains = value; }
        }

        public IDictionary<DatasetWorkspaceKey, IFeatureDataset> FeatureDatasets
        {
            get { return featureDatasets; }
            set { featureDatasets = value; }
        }

        public AnnotationLayerConverter(
            ILayer layer,
            ExtractMapModel model,
            IApplication application,
            IWorkspace workspace,
            ITrackCancel trackCancel)
            : base(layer, model, application, workspace, trackCancel)
        {
        }

        /// <summary>
        /// Returns the new annotation layer, or null when the source has no table or feature class,
        /// when conversion yields nothing, or when the annotation extension or display is missing.
        /// tableName is the unique name chosen for the output; outputWorkspace is left null on
        /// every path.
        /// </summary>
        public override ILayer ResolveOutputTarget(
            out string tableName,
            out IWorkspace outputWorkspace)
        {
            tableName = string.Empty;
            outputWorkspace = null;

            // Bail out before any work, leaving tableName empty.
            if(GetLayerTable(this.sourceLayer) == null)
            {
                return null;
            }

            List<ConversionInfo> conversions = new List<ConversionInfo>();
            List<int> fieldIndexes = new List<int>();
            List<FieldCorrection> corrections = new List<FieldCorrection>();
            IFields fields =
                BuildOutputFields(this.sourceLayer, conversions, fieldIndexes,
                    corrections, Domains);
            int shapeIndex =
                fields.FindFieldByType(esriFieldType.esriFieldTypeGeometry, 0);
            // The geometry field gets index -1 so ConvertAnnotations leaves it out of the
            // attribute mapping; the shape comes from the generated graphic instead.
            conversions[shapeIndex].Index = -1;

            IFeatureClass sourceClass =
                ((IFeatureLayer) this.sourceLayer).FeatureClass;
            if(sourceClass == null)
            {
                return null;
            }

            tableName = MakeUniqueTableName(((IDataset) sourceClass).Name);
            outputWorkspace = null;
            IFeatureDataset targetDataset = null;
            // A target feature dataset is only looked up when the source class sits in one and the
            // output is not a personal geodatabase; otherwise the class is created at workspace
            // level with targetDataset null.
            if(sourceClass.FeatureDataset != null &&
               Model.OutputFormat !=
               GxTableType.PersonalGeodatabaseFeatureClass)
            {
                targetDataset = GetOrCacheFeatureDataset(
                    ((IDataset) sourceClass).Workspace as IFeatureWorkspace,
                    (IFeatureWorkspace) this.Workspace,
                    sourceClass.FeatureDataset, FeatureDatasets);
            }

            // The layer starts with an empty symbol collection and no annotation classes, no
            // overposter properties and a reference scale of 1; symbols and the class are added
            // later, one per group symbol id, as features are copied.
            ISymbolCollection2 symbols =
                new SymbolCollectionClass();
            IAnnotateLayerPropertiesCollection annotateProperties =
                new AnnotateLayerPropertiesCollectionClass();
            IOverposterProperties overposterProperties = null;
            double referenceScale = 1;
            IAnnotationLayer annotationLayer =
                FeatureLayerExtractor.CreateAnnotationLayer(
                    (IFeatureWorkspace) this.Workspace,
                    targetDataset,
                    symbols,
                    annotateProperties,
                    overposterProperties,
                    referenceScale,
                    fields,
                    tableName);

            ((ILayer) annotationLayer).Name = this.sourceLayer.Name;
            IFeatureClass targetClass =
                ((IFeatureLayer) annotationLayer).FeatureClass;
            // Creation must yield a feature class, since the alias, field and annotation steps
            // below all need it.
            if(targetClass == null)
            {
                throw new Exception(Resource.CannotCreateFeatureClass);
            }

            // The alias is copied only when it differs from the dataset name.
            if(!string.Equals(sourceClass.AliasName,
                   ((IDataset) sourceClass).Name, StringComparison.Ordinal))
            {
                ((IClassSchemaEdit) targetClass).AlterAliasName(
                    sourceClass.AliasName);
            }

            FeatureLayerExtractor.AddMissingFields(fields,
                annotationLayer as ILayer);
            // Reconciles the built field list, conversions and field indexes against a clone of
            // the target class's fields rather than the live collection.
            FeatureLayerExtractor.SyncFieldMappings(
                ((IClone) targetClass.Fields).Clone() as IFields, fields,
                conversions, fieldIndexes);
            IFeatureLayerDefinition layerDefinition =
                this.sourceLayer as IFeatureLayerDefinition;

            // The source layer's definition query is blanked while ConvertAnnotations reads the
            // layer and put back afterwards, before the null check, so it is restored whether or
            // not conversion produced a layer.
            bool hasDefinition = layerDefinition != null &&
                                 !string.IsNullOrEmpty(
                                     layerDefinition.DefinitionExpression);
            string definitionExpression = string.Empty;
            if(hasDefinition)
            {
                definitionExpression = layerDefinition.DefinitionExpression;
                layerDefinition.DefinitionExpression = string.Empty;
            }

            ILayer convertedLayer =
                this.ConvertAnnotations(annotationLayer, this.sourceLayer,
                    conversions);

            if(hasDefinition)
            {
                layerDefinition.DefinitionExpression = definitionExpression;
            }

            if(convertedLayer == null)
            {
                return null;
            }

            // Spatial-index handling below applies only to personal geodatabase output; other
            // formats return here.
            if(Model.OutputFormat !=
               GxTableType.PersonalGeodatabaseFeatureClass)
            {
                return (ILayer) annotationLayer;
            }

            // Forced always builds the index; Missing builds it only when the source class has
            // one.
            if(Model.CreateSpatialIndex == CreateSpatialIndexType.Forced)
            {
                FeatureClassUtils.CreateSpatialIndex(targetClass);
            } else if(Model.CreateSpatialIndex ==
                      CreateSpatialIndexType.Missing &&
                      FeatureClassUtils.HasSpatialIndex(sourceClass))
            {
                FeatureClassUtils.CreateSpatialIndex(targetClass);
            }

            return (ILayer) annotationLayer;
        }

        /// <summary>
        ///     Copies the coverage annotation features and their attributes
        ///     into the annotation layer.
        /// </summary>
        private ILayer ConvertAnnotations(
            IAnnotationLayer annotationLayer,
            ILayer coverageLayer,
            List<ConversionInfo> conversions)
        {
            // Annotation features can only be added through the target class's annotation
            // extension and its display; without either, conversion returns null.
            IAnnotationClassExtension annoClassExtension =
                ((IFeatureLayer) annotationLayer).FeatureClass.Extension as
                    IAnnotationClassExtension;
            if(annoClassExtension == null)
            {
                return null;
            }

            IDisplay display = annoClassExtension.Display;
            if(display == null)
            {
                return null;
            }

            ICoverageAnnotationLayer coverageAnnotation =
                coverageLayer as ICoverageAnnotationLayer;
            ICoverageAnnotationLayer2 coverageAnnotation2 =
                coverageLayer as ICoverageAnnotationLayer2;
            // The layer must support both coverage annotation interfaces:
            // ICoverageAnnotationLayer2 starts graphic generation and ICoverageAnnotationLayer
            // supplies level count and feature iteration.
            if(coverageAnnotation2 == null)
            {
                return null;
            }

            // A layer with no annotation levels has nothing to copy.
            if(coverageAnnotation.LevelCount <= 0)
            {
                return null;
            }

            int fieldCount = conversions.Count;
            // Every element added between BeginAddElements and EndAddElements goes through the
            // graphics layer in one batch.
            IFDOGraphicsLayer graphicsLayer =
                annotationLayer as IFDOGraphicsLayer;
            graphicsLayer.BeginAddElements();

            int mappedCount = 0;
            int[] sourceIndexes = new int[fieldCount];
            int[] targetIndexes = new int[fieldCount];
            // Compacts the mapped fields into two parallel arrays; for conversions with indexes
            // [3, -1, 5] it gives targetIndexes [0, 2], sourceIndexes [3, 5] and mappedCount 2,
            // with the rest of each array left at zero and ignored.
            for(int index = 0; index < fieldCount; index++)
            {
                if(conversions[index].Index == -1)
                {
                    continue;
                }

                targetIndexes[mappedCount] = index;
                sourceIndexes[mappedCount] = conversions[index].Index;
                mappedCount++;
            }

            // The arrays are passed by reference to their first element, the way the COM call
            // takes a C-style array, with mappedCount giving its length.
            graphicsLayer.SetupAttributeConversion(mappedCount,
                ref sourceIndexes[0], ref targetIndexes[0]);

            IEnvelope areaOfInterest = coverageLayer.AreaOfInterest;
            // Generation over the layer's area of interest must start before NextFeatureAndGraphic
            // is called.
            coverageAnnotation2.StartGeneratingGraphics(areaOfInterest, display,
                true, true);
            // Symbol ids belong to one target class's symbol collection, so ids from an earlier
            // conversion must not be reused.
            this.symbolIdCache.Clear();
            while(true)
            {
                coverageAnnotation.NextFeatureAndGraphic(out IFeature feature,
                    out IElement element);
                // A null feature marks the end of the generated sequence.
                if(feature == null)
                {
                    break;
                }

                this.AddAnnotationFeature(feature, element, annotationLayer);
            }

            graphicsLayer.EndAddElements();
            return (ILayer) annotationLayer;
        }

        /// <summary>
        /// Adds one feature and its graphic to the target under the shared annotation class, after
        /// registering its text symbol in the target's symbol collection.
        /// </summary>
        private void AddAnnotationFeature(
            IFeature feature,
            IElement element,
            IAnnotationLayer annotationLayer)
        {
            // Non-text elements are skipped silently.
            ITextElement textElement = element as ITextElement;
            if(textElement == null)
            {
                return;
            }

            int groupSymbolId = -1;
            int symbolId = -1;
            IGroupSymbolElement groupElement = element as IGroupSymbolElement;
            if(groupElement != null)
            {
                groupSymbolId = groupElement.SymbolID;
            }

            ITextSymbol textSymbol = textElement.Symbol;
            string className = StringLookup.Decrypt("", 61192);
            int classId = this.annotationClassId;
            // On the first text element the annotation class is created using that element's
            // prepared symbol, which also fills symbolId; later elements reuse the stored class
            // id.
            if(classId == -1)
            {
                ITextSymbol preparedSymbol = this.PrepareSymbol(annotationLayer,
                    textSymbol, className, groupSymbolId, out symbolId);
                classId = AddAnnotationClass(
                    ((IFeatureLayer) annotationLayer).FeatureClass, className,
                    symbolId, preparedSymbol);
                this.annotationClassId = classId;
            }

            // For later elements, or when the first symbol could not be added, the id comes from
            // the cache, or from a new symbol for an unseen group symbol id.
            if(symbolId == -1)
            {
                this.PrepareSymbol(annotationLayer, textSymbol, className,
                    groupSymbolId, out symbolId);
            }

            // Points the element's group symbol entry at the id in the target's collection, so it
            // refers to the copied symbol.
            if(groupElement != null)
            {
                groupElement.set_GroupSymbol(symbolId, textSymbol as ISymbol);
            }

            textElement.Symbol = textSymbol;

            // Features go in with status Placed under the one annotation class.
            annotationLayer.DoAddFeature(feature, element, 0, classId,
                esriAnnotationStatus.esriAnnoStatusPlaced);
        }

        /// <summary>
        /// Returns a clone of the text symbol with text blanked and angle zero, so the stored
        /// symbol carries only styling; each element keeps its own text and angle. The symbol id
        /// comes from the cache when the group id was seen before, otherwise from a new entry; a
        /// cached id keeps the styling of the first element with that group id.
        /// </summary>
        private ITextSymbol PrepareSymbol(
            IAnnotationLayer annotationLayer,
            ITextSymbol textSymbol,
            string className,
            int groupSymbolId,
            out int symbolId)
        {
            ITextSymbol symbol =
                ((IClone) textSymbol).Clone() as ITextSymbol;
            symbol.Text = "";
            symbol.Angle = 0;

            if(this.symbolIdCache.ContainsKey(groupSymbolId))
            {
                symbolId = this.symbolIdCache[groupSymbolId];
            } else
            {
                symbolId = AddSymbol(
                    ((IFeatureLayer) annotationLayer).FeatureClass, symbol,
                    className, groupSymbolId);
                this.symbolIdCache[groupSymbolId] = symbolId;
            }

            return symbol;
        }

        /// <summary>
        /// Adds the symbol to the annotation class's symbol collection and returns its new id, or
        /// -1 when the class has no annotation extension, the collection is missing, or no
        /// identifier comes back.
        /// </summary>
        private static int AddSymbol(
            IFeatureClass featureClass,
            ITextSymbol textSymbol,
            string className,
            int groupSymbolId)
        {
            IAnnoClass annoClass = featureClass.Extension as IAnnoClass;
            if(annoClass == null)
            {
                return -1;
            }

            ISymbolCollection2 symbolCollection =
                annoClass.SymbolCollection as ISymbolCollection2;
            if(symbolCollection == null)
            {
                return -1;
            }

            string symbolName = className;
            // With a group id the symbol name becomes className, then the separator string, then
            // the id; for group 7 it ends in "7". Without one (-1) the name is just className.
            if(groupSymbolId != -1)
            {
                symbolName = symbolName + StringLookup.Decrypt("", 59748) +
                             groupSymbolId.ToString();
            }

            symbolCollection.AddSymbol(textSymbol as ISymbol, symbolName,
                out ISymbolIdentifier2 symbolIdentifier);
            ((IAnnoClassAdmin) annoClass).UpdateProperties();
            if(symbolIdentifier == null)
            {
                return -1;
            }

            return symbolIdentifier.ID;
        }

        /// <summary>
        /// Builds label engine properties that tie the class name to the prepared symbol and its
        /// id, appends them to the class's annotation properties, and returns the new entry's
        /// index, which DoAddFeature then uses as the class id; returns -1 without an annotation
        /// extension.
        /// </summary>
        private static int AddAnnotationClass(
            IFeatureClass featureClass,
            string className,
            int symbolId,
            ITextSymbol textSymbol)
        {
            IAnnoClass annoClass = featureClass.Extension as IAnnoClass;
            if(annoClass == null)
            {
                return -1;
            }

            IAnnotateLayerPropertiesCollection annoProperties =
                annoClass.AnnoProperties;
            IAnnotateLayerProperties layerProperties =
                new LabelEngineLayerPropertiesClass();
            layerProperties.Class = className;
            ((ILabelEngineLayerProperties) layerProperties).Symbol =
                textSymbol;
            ((ILabelEngineLayerProperties) layerProperties).SymbolID =
                symbolId;

            int classIndex =
                ((IAnnotateLayerPropertiesCollection2) annoProperties).Add(
                    layerProperties);

            ((IAnnoClassAdmin) annoClass).AnnoProperties = annoProperties;
            ((IAnnoClassAdmin) annoClass).UpdateProperties();
            return classIndex;
        }
    }

    /// <summary>
    /// Dictionary key that treats two keys as equal only when both the dataset and the workspace
    /// are the same references.
    /// </summary>
    internal class DatasetWorkspaceKey : IEquatable<DatasetWorkspaceKey>
    {
        private IFeatureDataset dataset;
        private IFeatureWorkspace workspace;

        public DatasetWorkspaceKey(IFeatureDataset dataset,
                                   IFeatureWorkspace workspace)
        {
            Dataset = dataset;
            Workspace = workspace;
        }

        public IFeatureDataset Dataset
        {
            get { return dataset; }
            set { dataset = value; }
        }

        public IFeatureWorkspace Workspace
        {
            get { return workspace; }
            set { workspace = value; }
        }

        public override bool Equals(object obj)
        {
            DatasetWorkspaceKey key = obj as DatasetWorkspaceKey;
            if(key == null)
            {
                return false;
            }

            if(Dataset == key.Dataset)
            {
                return Workspace == key.Workspace;
            }

            return false;
        }

        /// <summary>
        /// Hashes by the dataset when present, else by the workspace, else 0; keys that are equal
        /// share both references and so always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            if(Dataset != null)
            {
                return Dataset.GetHashCode();
            }

            return Workspace != null ? Workspace.GetHashCode() : 0;
        }

        /// <summary>
        /// Uses the same test as Equals(object), so both equality paths agree.
        /// </summary>
        public bool Equals(DatasetWorkspaceKey other)
        {
            if(other == null)
            {
                return false;
            }

            if(Dataset == other.Dataset)
            {
                return Workspace == other.Workspace;
            }

            return false;
        }
    }
}
