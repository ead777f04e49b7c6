/*
 * Turns CIM layer definitions into ArcObjects layers. The only internal member is CreateLayer,
 * which picks a builder from the CIM layer's runtime type. The group builder calls CreateLayer
 * again for each child, so nested groups are built recursively. Feature and annotation layers run
 * the same steps: open the table from the data connection, wrap it in a layer, narrow it to the
 * definition set, then copy properties onto the result. The optional binary reference provider and
 * overposter properties are passed down unchanged to the steps that read them. Most builders and
 * property steps catch and log their own exceptions, so a failed step leaves a partly configured
 * layer instead of stopping the conversion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using ArcGisUtils = SoldeVik.Utils.AL.ArcGisUtils;
using FeatureClassUtils = SoldeVik.Utils.AL.FeatureClassUtils;
using GpUtilities = SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities.GpUtilities;
using LayerUtils = SoldeVik.Utils.AL.LayerUtils;
using Log = SoldeVik.IxdaVan.Logging.Logger;

namespace IxdaVan
{
    /// <summary>
    /// Holds only extension and helper methods and no state, so conversions share nothing between
    /// calls and can be invoked in any order.
    /// </summary>
    static class CimLayerConverter
    {
        #region Convert CIMLayers to ILayers

        /// <summary>
        /// Returns null for a null input and also for any CIM layer type that none of the cases
        /// match. Cases are tested top to bottom and the first matching type wins. A builder that
        /// logs and swallows an error can still hand back a partly built layer or null, and both
        /// are returned as they are.
        /// </summary>
        internal static ILayer CreateLayer(this CIMBaseLayer argLayer, IBinaryReferenceProvider provider = null, IOverposterProperties overposterProperties = null)
        {
            if (argLayer == null)
                return null;

            // The start and end of each conversion are logged with the layer name. Because
            // builders catch their own errors, the end message is written even when the build
            // failed.
            Log.Info(StringLookup.Decrypt("", 58668) + argLayer.Name + StringLookup.Decrypt("", 58368));
            ILayer retVal = null;
            switch (argLayer)
            {
                case CIMFeatureLayer cimFeatureLayer:
                    retVal = cimFeatureLayer.CreateFeatureLayer(provider, overposterProperties);
                    break;

                case CIMAnnotationLayer cimAnnotationLayer:
                    retVal = cimAnnotationLayer.CreateAnnotationLayer(provider);
                    break;

                case CIMRasterLayer cimRasterLayer:
                    retVal = cimRasterLayer.CreateRasterLayer();
                    break;

                case CIMTinLayer cimTinLayer:
                    retVal = cimTinLayer.CreateTinLayer();
                    break;

                case CIMGroupLayer cimGroupLayer:
                    retVal = cimGroupLayer.CreateGroupLayer(provider, overposterProperties);
                    break;

                case CIMTiledServiceLayer cimTiledServiceLayer:
                    retVal = cimTiledServiceLayer.CreateTiledServiceLayer();
                    break;
            }

            Log.Info(StringLookup.Decrypt("", 58668) + argLayer.Name + StringLookup.Decrypt("", 62409));

            return retVal;
        }

        /// <summary>
        /// Runs in a fixed order. The layer is opened first, then narrowed by the definition set,
        /// which may replace the layer object, and only then are properties applied, so they land
        /// on the layer that is returned. If an exception occurs after the layer exists, including
        /// a failed IGeoFeatureLayer cast, the partly configured layer is returned. If it occurs
        /// earlier, the result is null.
        /// </summary>
        private static IFeatureLayer CreateFeatureLayer(this CIMFeatureLayer cimFeatureLayer, IBinaryReferenceProvider provider = null, IOverposterProperties overposterProperties = null)
        {
            IFeatureLayer featureLayer = null;
            try
            {
                CIMFeatureTable featureTable = cimFeatureLayer.FeatureTable;
                // A missing feature table or data connection yields a null table instead of an
                // exception, and the layer is then created without a feature class.
                CIMDataConnection dataConnection = featureTable?.DataConnection;
                ITable table = dataConnection == null ? null : CimToEsriExtensions.OpenTable(dataConnection);
                // A table that is not an IFeatureClass becomes null through the as-cast, which
                // again gives a named layer with no data source.
                featureLayer = OpenFeatureLayer(table as IFeatureClass, cimFeatureLayer.Name);
                // Null here means no definition set, either because no provider was given or
                // because the table has none, and ApplyDefinitionSet then leaves the layer
                // untouched.
                int[] definitionSetIds = featureTable?.GetDefinitionSetIds(provider);

                ApplyDefinitionSet(ref featureLayer, definitionSetIds);
                featureLayer.ApplyBasicProperties(cimFeatureLayer, provider);
                featureLayer.ApplyEditingTemplates(cimFeatureLayer.EditingTemplates);
                ((IGeoFeatureLayer)featureLayer).ApplyGeoProperties(cimFeatureLayer, overposterProperties);
            }
            catch (Exception e)
            {
                Log.Error(e, StringLookup.Decrypt("", 60564) + cimFeatureLayer.Name);
            }

            return featureLayer;
        }

        /// <summary>
        /// Follows the same steps as CreateFeatureLayer but applies no editing templates and no geo
        /// properties. The annotation-specific settings are applied only when the final layer
        /// implements IAnnotationLayer. Otherwise they are skipped without a log entry.
        /// </summary>
        private static IFeatureLayer CreateAnnotationLayer(this CIMAnnotationLayer cimAnnotationLayer, IBinaryReferenceProvider provider = null)
        {
            IFeatureLayer featureLayer = null;
            try
            {
                CIMFeatureTable featureTable = cimAnnotationLayer.FeatureTable;
                CIMDataConnection dataConnection = featureTable?.DataConnection;
                ITable table = dataConnection == null ? null : CimToEsriExtensions.OpenTable(dataConnection);
                featureLayer = OpenAnnotationFeatureLayer(table as IFeatureClass, cimAnnotationLayer.Name);
                int[] definitionSetIds = featureTable?.GetDefinitionSetIds(provider);

                ApplyDefinitionSet(ref featureLayer, definitionSetIds);
                featureLayer.ApplyBasicProperties(cimAnnotationLayer, provider);

                if (featureLayer is IAnnotationLayer annotationLayer)
                    annotationLayer.ApplyAnnotationProperties(cimAnnotationLayer);
            }
            catch (Exception e)
            {
                Log.Error(e, StringLookup.Decrypt("", 63200) + cimAnnotationLayer.Name);
            }

            return featureLayer;
        }

        /// <summary>
        /// The layer is assigned to rasterLayer before the raster is loaded. If loading from the
        /// path throws, the caller still gets a named layer with no data instead of null.
        /// Convert.ToInt16 throws OverflowException for a transparency outside the Int16 range, and
        /// this is caught and logged here.
        /// </summary>
        private static IRasterLayer CreateRasterLayer(this CIMRasterLayer cimRasterLayer)
        {
            IRasterLayer rasterLayer = null;
            try
            {
                var newRasterLayer = new RasterLayerClass();
                newRasterLayer.Name = cimRasterLayer.Name;
                newRasterLayer.LayerDescription = cimRasterLayer.Description;
                newRasterLayer.Visible = cimRasterLayer.Visible;
                newRasterLayer.Transparency = Convert.ToInt16(cimRasterLayer.Transparency);
                rasterLayer = newRasterLayer;
                LayerUtils.SetExpanded(rasterLayer, cimRasterLayer.Expanded);

                // Only standard data connections are handled. Any other connection type leaves the
                // layer without a data source.
                var dataConnection = cimRasterLayer.DataConnection as CIMStandardDataConnection;
                if (dataConnection != null)
                {
                    // Path.Combine drops the connection folder if the dataset name is itself
                    // rooted, so a full path stored as the dataset is used as is.
                    string filePath = Path.Combine(dataConnection.ConnectionProperties[StringLookup.Decrypt("", 59443)], dataConnection.Dataset);
                    // Paths starting with this prefix are resolved under the current geoprocessing
                    // workspace. Path.Combine still keeps filePath alone if it is rooted.
                    if (filePath.StartsWith(StringLookup.Decrypt("", 61150)))
                        filePath = Path.Combine(GpUtilities.Workspace, filePath);

                    rasterLayer.CreateFromFilePath(filePath);
                }
            }
            catch (Exception e)
            {
                Log.Error(e, StringLookup.Decrypt("", 61364) + cimRasterLayer.Name);
            }

            return rasterLayer;
        }

        /// <summary>
        /// Mirrors CreateRasterLayer. The layer is named and returned even if opening the TIN at
        /// the resolved path throws, in which case it simply has no dataset.
        /// </summary>
        private static ITinLayer CreateTinLayer(this CIMTinLayer cimTinLayer)
        {
            ITinLayer tinLayer = null;
            try
            {
                var newTinLayer = new TinLayerClass();
                newTinLayer.Name = cimTinLayer.Name;
                newTinLayer.LayerDescription = cimTinLayer.Description;
                newTinLayer.Visible = cimTinLayer.Visible;
                newTinLayer.Transparency = Convert.ToInt16(cimTinLayer.Transparency);
                tinLayer = newTinLayer;
                LayerUtils.SetExpanded(tinLayer, cimTinLayer.Expanded);

                var dataConnection = cimTinLayer.DataConnection as CIMStandardDataConnection;
                if (dataConnection != null)
                {
                    string filePath = Path.Combine(dataConnection.ConnectionProperties[StringLookup.Decrypt("", 59443)], dataConnection.Dataset);
                    if (filePath.StartsWith(StringLookup.Decrypt("", 61150)))
                        filePath = Path.Combine(GpUtilities.Workspace, filePath);

                    // TinClass.Init opens the TIN from the path, and the result is set as the
                    // layer's dataset only after Init returns without throwing.
                    var tin = new TinClass();
                    tin.Init(filePath);
                    tinLayer.Dataset = tin;
                }
            }
            catch (Exception e)
            {
                Log.Error(e, StringLookup.Decrypt("", 57815) + cimTinLayer.Name);
            }

            return tinLayer;
        }

        /// <summary>
        /// Children are added in array order, so the group keeps the CIM drawing order. A child
        /// whose builder returns null is left out. A null LayerDefinitions array throws on Length,
        /// and that is caught, giving an empty group. An exception escaping inside the loop also
        /// stops the remaining siblings from being added.
        /// </summary>
        private static ILayer CreateGroupLayer(this CIMGroupLayer cimGroupLayer, IBinaryReferenceProvider provider = null, IOverposterProperties overposterProperties = null)
        {
            IGroupLayer groupLayer = null;
            try
            {
                groupLayer = new GroupLayerClass
                {
                    Name = cimGroupLayer.Name,
                    LayerDescription = cimGroupLayer.Description,
                    Visible = cimGroupLayer.Visible,
                    Transparency = Convert.ToInt16(cimGroupLayer.Transparency)
                };
                LayerUtils.SetExpanded(groupLayer, cimGroupLayer.Expanded);

                CIMBaseLayer[] childLayers = cimGroupLayer.LayerDefinitions;
                for (int i = 0; i < childLayers.Length; i++)
                {
                    // The recursive call passes the same provider and overposter properties down,
                    // so children at any depth resolve binary references and labels the same way
                    // as top-level layers.
                    ILayer childLayer = childLayers[i].CreateLayer(provider, overposterProperties);
                    if (childLayer != null)
                        groupLayer.Add(childLayer);
                }
            }
            catch (Exception e)
            {
                Log.Error(e, StringLookup.Decrypt("", 58281) + cimGroupLayer.Name);
            }

            return groupLayer;
        }

        /// <summary>
        /// Only ArcGIS Server service connections are converted, and any other connection type
        /// returns null. The layer is assigned only after Connect returns, so a failed connection
        /// also yields null instead of an unconnected layer.
        /// </summary>
        private static ILayer CreateTiledServiceLayer(this CIMTiledServiceLayer cimTiledServiceLayer)
        {
            ILayer layer = null;
            try
            {
                if (cimTiledServiceLayer.ServiceConnection is CIMAGSServiceConnection agsConnection)
                {
                    string url = agsConnection.URL;
                    var restLayer = new MapServerRESTLayerClass
                    {
                        Name = cimTiledServiceLayer.Name,
                        Expanded = cimTiledServiceLayer.Expanded,
                        Visible = cimTiledServiceLayer.Visible,
                        Transparency = Convert.ToInt16(cimTiledServiceLayer.Transparency)
                    };
                    restLayer.Connect(url);
                    layer = restLayer;
                }
            }
            catch (Exception e)
            {
                Log.Error(e, StringLookup.Decrypt("", 59868) + cimTiledServiceLayer.Name);
            }

            return layer;
        }

        /// <summary>
        /// Always returns a new, named layer. The feature class is set only when non-null, so
        /// callers get a layer object even when the data source could not be opened.
        /// </summary>
        private static IFeatureLayer OpenFeatureLayer(this IFeatureClass featureClass, string name)
        {
            var featureLayer = new FeatureLayerClass();
            if (featureClass != null)
                featureLayer.FeatureClass = featureClass;

            featureLayer.Name = name;
            return featureLayer;
        }

        /// <summary>
        /// Tries to build a real annotation layer from the class. If the class is null, the helper
        /// throws, or the result is not an IFeatureLayer, it falls back to a plain
        /// FeatureLayerClass, so the return value is never null.
        /// </summary>
        private static IFeatureLayer OpenAnnotationFeatureLayer(this IFeatureClass featureClass, string name)
        {
            IFeatureLayer featureLayer = null;
            if (featureClass != null)
            {
                try
                {
                    featureLayer = (IFeatureLayer)FeatureClassUtils.OpenAnnotationLayer(featureClass);
                }
                catch (Exception e)
                {
                    Log.Error(e, name + StringLookup.Decrypt("", 58125));
                }
            }

            if (featureLayer == null)
                featureLayer = new FeatureLayerClass();

            featureLayer.Name = name;
            return featureLayer;
        }

        /// <summary>
        /// Looks up the definition set's binary reference by its URI and parses it into object IDs.
        /// It returns null when no provider is given or the URI has no reference. The caller's
        /// null-conditional means a missing feature table also ends up as null.
        /// </summary>
        private static int[] GetDefinitionSetIds(this CIMFeatureTable featureTable, IBinaryReferenceProvider provider = null)
        {
            CIMBinaryReference reference = provider != null ? provider.GetByUri(featureTable.DefinitionSetURI) : null;
            if (reference == null)
                return null;

            return BinaryReferenceExtensions.ParseIntArray(reference);
        }

        /// <summary>
        /// Passed by ref because on success the layer is replaced by a selection layer built from
        /// exactly these IDs. The replacement keeps the original name and is created from the
        /// current selection. If selecting or creating the layer throws, the assignment never runs
        /// and the caller keeps the original layer.
        /// </summary>
        private static void ApplyDefinitionSet(ref IFeatureLayer featureLayer, int[] ids)
        {
            if (ids == null)
                return;

            try
            {
                LayerUtils.SetSelection((ITableSelection)featureLayer, ids);
                featureLayer = ((IFeatureLayerDefinition)featureLayer).CreateSelectionLayer(featureLayer.Name, true, null, null);
            }
            catch (Exception e)
            {
                Log.Error(e, featureLayer.Name + StringLookup.Decrypt("", 61833));
            }
        }

        /// <summary>
        /// Everything sits in one outer try, so the first uncaught error skips all later
        /// properties. The display field and the saved query choices have their own inner try
        /// blocks, so failures there are logged and the rest still runs. A null feature table is
        /// survived at the display field but then stops the method at Relates. A null active filter
        /// stops it at the definition expression.
        /// </summary>
        private static void ApplyBasicProperties(this IFeatureLayer featureLayer, CIMBasicFeatureLayer cimLayer, IBinaryReferenceProvider provider = null)
        {
            try
            {
                featureLayer.MinimumScale = cimLayer.MinScale;
                featureLayer.MaximumScale = cimLayer.MaxScale;
                featureLayer.Visible = cimLayer.Visible;
                featureLayer.ShowTips = cimLayer.ShowMapTips;
                CIMFeatureTable featureTable = cimLayer.FeatureTable;
                try
                {
                    featureLayer.DisplayField = featureTable.DisplayField;
                }
                catch (Exception e)
                {
                    Log.Error(e, featureLayer.Name + StringLookup.Decrypt("", 59113));
                }

                // Selectable, description and transparency are set on the layer's other
                // interfaces. A cast or transparency overflow here ends the remaining property
                // steps.
                featureLayer.Selectable = cimLayer.Selectable;
                ((ILayerGeneralProperties)featureLayer).LayerDescription = cimLayer.Description;
                ((ILayerEffects)featureLayer).Transparency = Convert.ToInt16(cimLayer.Transparency);
                featureLayer.ApplyRelates(featureTable.Relates);
                MapLayerExtensions.SetLayerFieldInfos((IOrderedLayerFields)featureLayer, featureTable.FieldDescriptions);

                CIMDefinitionFilter activeFilter = featureTable.ActiveDefinitionFilter;
                string definitionExpression = activeFilter.DefinitionExpression;
                ((IFeatureLayerDefinition)featureLayer).DefinitionExpression = definitionExpression;

                // The definition expression is already set on the layer. The choices are saved
                // separately, together with that same expression.
                CIMDefinitionFilter[] filters = featureTable.DefinitionFilterChoices;
                if (filters != null)
                {
                    try
                    {
                        var xtLayer = XtAoFactory.Instance.ConstructLayer(featureLayer) as IXtFeatureLayer;
                        // The active filter is located with List.IndexOf, which relies on the
                        // filter type's Equals. If it is not among the choices the index is -1,
                        // and no saved query is flagged active. For example, with three choices
                        // where the active one is the second, index 1 is the only query flagged
                        // active.
                        int activeIndex = filters.ToList().IndexOf(activeFilter);
                        XtDefinitionQueryManagerTool.SaveQueries(xtLayer, filters.Select((filter, index) => filter.ToQuery(index == activeIndex)), definitionExpression);
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, featureLayer.Name + StringLookup.Decrypt("", 62554));
                    }
                }

                var tableSelection = (ITableSelection)featureLayer;
                // The selection set is read the same way as the definition set. With no provider
                // or no reference for the URI, null IDs are passed to SetSelection.
                string selectionSetUri = featureTable.SelectionSetURI;
                CIMBinaryReference selectionReference = provider != null ? provider.GetByUri(selectionSetUri) : null;
                int[] selectedIds = selectionReference == null ? null : BinaryReferenceExtensions.ParseIntArray(selectionReference);
                LayerUtils.SetSelection(tableSelection, selectedIds);

                ((IFeatureSelection)featureLayer).ApplySelectionSettings((ICIMFeatureSelection)cimLayer);
                ((IHyperlinkContainer)featureLayer).ApplyHyperlinks(cimLayer.FeatureHyperlinks);
                ((IHotlinkContainer)featureLayer).HotlinkField = cimLayer.HotlinkField;
                ((IHotlinkContainer)featureLayer).HotlinkType = esriHyperlinkType.esriHyperlinkTypeURL;
                ((IHTMLPopupInfo)featureLayer).ApplyHtmlPopup((ICIMHTMLPopup)cimLayer);
                // The cast of the feature table to ICIMTime happens outside ApplyTime's own try.
                // If it fails, the outer catch skips the final expanded-state step.
                featureLayer.ApplyTime((ICIMTime)featureTable);
                LayerUtils.SetExpanded(featureLayer, cimLayer.Expanded);
            }
            catch (Exception e)
            {
                Log.Error(e, featureLayer.Name + StringLookup.Decrypt("", 63675));
            }
        }

        /// <summary>
        /// Each CIM template is turned into an edit template, and null results are skipped. The
        /// batch is registered only when the editor extension can be found as IEditor3. Otherwise
        /// the templates are built and then dropped. A template whose setup failed partway is still
        /// added, because CreateEditTemplate returns whatever it had built.
        /// </summary>
        private static void ApplyEditingTemplates(this IFeatureLayer featureLayer, CIMEditingTemplate[] templates)
        {
            if (templates == null)
                return;

            try
            {
                var factory = new EditTemplateFactoryClass();
                var editTemplates = new ArrayClass();
                foreach (CIMEditingTemplate template in templates)
                {
                    IEditTemplate editTemplate = ((IEditTemplateFactory)factory).CreateEditTemplate(template, featureLayer);
                    if (editTemplate != null)
                        editTemplates.Add(editTemplate);
                }

                if (ArcGisUtils.FindEditorExtension(null) is IEditor3 editor3)
                    editor3.AddTemplates(editTemplates);
            }
            catch (Exception e)
            {
                Log.Error(e, featureLayer.Name + StringLookup.Decrypt("", 63686));
            }
        }

        /// <summary>
        /// Returns null for a null template, and also when factory.Create throws. If a later step
        /// throws, the partly filled template is returned. The tool is set only when ToolProgID
        /// parses as a GUID, and otherwise the factory's default stays in place.
        /// </summary>
        private static IEditTemplate CreateEditTemplate(this IEditTemplateFactory factory, CIMEditingTemplate template, ILayer layer)
        {
            if (template == null)
                return null;

            IEditTemplate editTemplate = null;
            try
            {
                editTemplate = factory.Create(template.Name, layer);
                editTemplate.Description = template.Description;
                editTemplate.Tags = template.Tags;
                if (Guid.TryParse(template.ToolProgID, out Guid tool))
                    editTemplate.Tool = tool;

                if (template is CIMBasicFeatureTemplate basicTemplate)
                {
                    // Only basic feature templates carry default values. Each entry is written by
                    // field name through SetDefaultValue, in dictionary enumeration order.
                    IDictionary<string, object> defaultValues = basicTemplate.DefaultValues?.Items;
                    if (defaultValues != null)
                    {
                        foreach (KeyValuePair<string, object> defaultValue in defaultValues)
                            editTemplate.SetDefaultValue(defaultValue.Key, defaultValue.Value, true);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e, layer.Name + StringLookup.Decrypt("", 58276));
            }

            return editTemplate;
        }

        /// <summary>
        /// There is no try here, so an error setting ScaleSymbols propagates to
        /// CreateFeatureLayer's handler. The exclusion set, labels and renderer each catch their
        /// own errors, so one failing does not block the others.
        /// </summary>
        private static void ApplyGeoProperties(this IGeoFeatureLayer geoFeatureLayer, CIMGeoFeatureLayerBase cimLayer, IOverposterProperties overposterProperties = null)
        {
            geoFeatureLayer.ScaleSymbols = cimLayer.ScaleSymbols;
            geoFeatureLayer.ApplyExclusionSet(cimLayer.ExclusionSet);
            geoFeatureLayer.ApplyLabels(cimLayer.LabelVisible, cimLayer.LabelClasses, overposterProperties);
            geoFeatureLayer.ApplyRenderer(cimLayer.Renderer);
        }

        /// <summary>
        /// The same time definition is applied to both the time-data and time-table interfaces
        /// before the time fields, dimension fields and display settings. All of this is in one
        /// try, so the first failure skips the steps after it.
        /// </summary>
        private static void ApplyTime(this IFeatureLayer featureLayer, ICIMTime time)
        {
            try
            {
                CIMTimeDataDefinition timeDefinition = time.TimeDefinition;
                TimeExtensions.Apply((ITimeData)featureLayer, timeDefinition);

                var timeTableDefinition = (ITimeTableDefinition)featureLayer;
                TimeExtensions.Apply(timeTableDefinition, timeDefinition);
                TimeExtensions.Apply(timeTableDefinition, time.TimeFields);

                TimeExtensions.Apply((ITimeDimensionDefinition)featureLayer, time.TimeDimensionFields);
                TimeExtensions.Apply((ITimeDataDisplay)featureLayer, time.TimeDisplayDefinition);
            }
            catch (Exception e)
            {
                Log.Error(e, featureLayer.Name + StringLookup.Decrypt("", 61615));
            }
        }

        /// <summary>
        /// Settings are copied one after another under a single try, so the first failure skips the
        /// remaining ones. Mass and inline colors and the geometry symbols are changed only when
        /// present in the CIM layer. The barrier weight is mapped to the overposter enum and then
        /// stored as an int.
        /// </summary>
        private static void ApplyAnnotationProperties(this IAnnotationLayer annotationLayer, CIMAnnotationLayer cimLayer)
        {
            try
            {
                annotationLayer.DrawUnplacedAnnotation = cimLayer.DrawUnplacedAnnotation;
                annotationLayer.UnplacedAnnotationColor = ColorConversionExtensions.ToEsriColor(cimLayer.UnplacedAnnotationColor);
                ((IBarrierProperties)annotationLayer).Weight = (int)cimLayer.BarrierWeight.ToOverposterWeight();

                var symbolSubstitution = (ISymbolSubstitution)annotationLayer;
                CIMColor massColor = cimLayer.MassColor;
                if (massColor != null)
                    symbolSubstitution.MassColor = ColorConversionExtensions.ToEsriColor(massColor);

                CIMColor inlineColor = cimLayer.InlineColor;
                if (inlineColor != null)
                    symbolSubstitution.InlineColor = ColorConversionExtensions.ToEsriColor(inlineColor);

                CIMSymbolIdentifier[] substitutionSymbols = cimLayer.SubstitutionSymbolCollection;
                if (substitutionSymbols != null)
                {
                    var symbolCollection = new SymbolCollectionClass();
                    // Symbols are added in ascending ID order, not array order, so the
                    // collection's order follows the CIM IDs. A symbol that fails to convert is
                    // logged and skipped without stopping the rest.
                    foreach (CIMSymbolIdentifier symbolIdentifier in substitutionSymbols.OrderBy(s => s.ID))
                    {
                        string symbolName = symbolIdentifier.Name;
                        try
                        {
                            ISymbol symbol = SymbolExtensions.ToSymbol(symbolIdentifier.Symbol);
                            symbolCollection.AddSymbol(symbol, symbolName, out ISymbolIdentifier2 _);
                        }
                        catch (Exception e)
                        {
                            Log.Error(e, StringLookup.Decrypt("", 59492) + symbolName + StringLookup.Decrypt("", 58668));
                        }
                    }

                    // The collection is assigned even if every symbol failed, which gives an empty
                    // substitution collection.
                    symbolSubstitution.SubstitutionSymbolCollection = symbolCollection;
                }

                symbolSubstitution.SubstituteType = cimLayer.SymbolSubstitutionType.ToSubstituteType();

                var drawAnnotationGeometry = (IDrawAnnotationGeometry)annotationLayer;
                drawAnnotationGeometry.DrawGeometry = cimLayer.DrawGeometry;

                CIMSymbolReference lineSymbol = cimLayer.DrawGeometryLineSymbol;
                if (lineSymbol != null)
                    drawAnnotationGeometry.DrawGeometryLineSymbol = SymbolExtensions.ToSymbolFromReference(lineSymbol) as ILineSymbol;

                CIMSymbolReference pointSymbol = cimLayer.DrawGeometryPointSymbol;
                if (pointSymbol != null)
                    drawAnnotationGeometry.DrawGeometryMarkerSymbol = SymbolExtensions.ToSymbolFromReference(pointSymbol) as IMarkerSymbol;
            }
            catch (Exception e)
            {
                Log.Error(e, ((ILayer)annotationLayer).Name + StringLookup.Decrypt("", 57877));
            }
        }

        /// <summary>
        /// Does nothing when there are no relates or when the layer has no feature class to act as
        /// the origin table. The second case covers layers whose data source could not be opened.
        /// </summary>
        private static void ApplyRelates(this IFeatureLayer featureLayer, CIMRelateInfoBase[] relates)
        {
            try
            {
                if (relates == null)
                    return;

                ITable table = featureLayer.FeatureClass as ITable;
                if (table == null)
                    return;

                MapLayerExtensions.AddRelationshipClasses((IRelationshipClassCollectionEdit)featureLayer, table, relates);
            }
            catch (Exception e)
            {
                Log.Error(e, featureLayer.Name + StringLookup.Decrypt("", 58920));
            }
        }

        /// <summary>
        /// The selection color is always converted. The symbol is replaced only when the CIM layer
        /// defines one, while the flag choosing symbol over color is copied in every case.
        /// </summary>
        private static void ApplySelectionSettings(this IFeatureSelection featureSelection, ICIMFeatureSelection cimSelection)
        {
            try
            {
                featureSelection.SelectionColor = ColorConversionExtensions.ToEsriColor(cimSelection.SelectionColor);

                CIMSymbolReference selectionSymbol = cimSelection.SelectionSymbol;
                if (selectionSymbol != null)
                    featureSelection.SelectionSymbol = SymbolExtensions.ToSymbolFromReference(selectionSymbol);

                featureSelection.SetSelectionSymbol = cimSelection.UseSelectionSymbol;
            }
            catch (Exception e)
            {
                Log.Error(e, ((ILayer)featureSelection).Name + StringLookup.Decrypt("", 61262));
            }
        }

        /// <summary>
        /// The layer's fields are passed as context for the renderer conversion. If the layer does
        /// not implement ILayerFields, the as-cast passes null.
        /// </summary>
        private static void ApplyRenderer(this IGeoFeatureLayer geoFeatureLayer, CIMRenderer renderer)
        {
            try
            {
                geoFeatureLayer.Renderer = RendererConverter2.ToEsriRenderer(renderer, geoFeatureLayer as ILayerFields);
            }
            catch (Exception e)
            {
                Log.Error(e, geoFeatureLayer.Name + StringLookup.Decrypt("", 61133));
            }
        }

        /// <summary>
        /// The label visibility flag is set before the label classes are converted. If the
        /// conversion throws, the layer keeps the new flag but its previous annotation properties.
        /// </summary>
        private static void ApplyLabels(this IGeoFeatureLayer geoFeatureLayer, bool labelVisible, CIMLabelClass[] labelClasses, IOverposterProperties overposterProperties = null)
        {
            try
            {
                geoFeatureLayer.DisplayAnnotation = labelVisible;
                geoFeatureLayer.AnnotationProperties = LabelLayerConverter.ConvertLabelClasses(labelClasses, overposterProperties);
            }
            catch (Exception e)
            {
                Log.Error(e, geoFeatureLayer.Name + StringLookup.Decrypt("", 63714));
            }
        }

        /// <summary>
        /// Null or empty arrays leave the existing exclusion set alone. Each 64-bit ID is narrowed
        /// to int with a plain cast, and in an unchecked context values beyond the int range wrap,
        /// so 2147483648 becomes -2147483648.
        /// </summary>
        private static void ApplyExclusionSet(this IGeoFeatureLayer geoFeatureLayer, long[] exclusionIds)
        {
            if (exclusionIds == null || exclusionIds.Length == 0)
                return;

            try
            {
                IFeatureIDSet ids = new FeatureIDSetClass();
                foreach (long id in exclusionIds)
                    ids.Add((int)id);

                geoFeatureLayer.ExclusionSet = ids;
            }
            catch (Exception e)
            {
                Log.Error(e, geoFeatureLayer.Name + StringLookup.Decrypt("", 62784));
            }
        }

        /// <summary>
        /// Every hyperlink is added with the URL link type, whatever the CIM link holds. All adds
        /// share one try, so the first failing link stops the ones after it.
        /// </summary>
        private static void ApplyHyperlinks(this IHyperlinkContainer hyperlinkContainer, CIMFeatureHyperlink[] featureHyperlinks)
        {
            if (featureHyperlinks == null || featureHyperlinks.Length == 0)
                return;

            try
            {
                foreach (CIMFeatureHyperlink link in featureHyperlinks)
                {
                    var hyperlink = new HyperlinkClass
                    {
                        FeatureId = link.FeatureID,
                        Link = link.Link,
                        LinkType = esriHyperlinkType.esriHyperlinkTypeURL
                    };
                    hyperlinkContainer.AddHyperlink(hyperlink);
                }
            }
            catch (Exception e)
            {
                Log.Error(e, ((ILayer)hyperlinkContainer).Name + StringLookup.Decrypt("", 61448));
            }
        }

        /// <summary>
        /// The enabled flag is copied even when no format is given. The format fields are set only
        /// when a format exists, and otherwise the layer keeps its current presentation settings.
        /// </summary>
        private static void ApplyHtmlPopup(this IHTMLPopupInfo popupInfo, ICIMHTMLPopup cimPopup)
        {
            if (cimPopup == null)
                return;

            try
            {
                popupInfo.HTMLPopupEnabled = cimPopup.HtmlPopupEnabled;
                CIMHtmlPopupFormat popupFormat = cimPopup.HtmlPopupFormat;
                if (popupFormat != null)
                {
                    popupInfo.HTMLPresentationStyle = popupFormat.HtmlPresentationStyle.ToPopupStyle();
                    popupInfo.HTMLHideFieldNameColumn = popupFormat.HtmlHideFieldNameColumn;
                    popupInfo.HTMLRedirectField = popupFormat.HtmlRedirectField;
                    popupInfo.HTMLRedirectFieldPrefix = popupFormat.HtmlRedirectFieldPrefix;
                    popupInfo.HTMLRedirectFieldSuffix = popupFormat.HtmlRedirectFieldSuffix;
                    popupInfo.HTMLXSLStylesheet = popupFormat.HtmlXSLStyleSheet;
                    popupInfo.HTMLUseCodedDomainValues = popupFormat.HtmlUseCodedDomainValues;
                }
            }
            catch (Exception e)
            {
                Log.Error(e, ((ILayer)popupInfo).Name + StringLookup.Decrypt("", 59681));
            }
        }

        /// <summary>
        /// Any value without a case, including values added to the enum later, falls back to the
        /// two-column table style.
        /// </summary>
        private static esriHTMLPopupStyle ToPopupStyle(this HtmlPopupStyle style)
        {
            switch (style)
            {
                case HtmlPopupStyle.TwoColumnTable:
                    return esriHTMLPopupStyle.esriHTMLPopupStyleTwoColumnTable;
                case HtmlPopupStyle.RedirectedHTML:
                    return esriHTMLPopupStyle.esriHTMLPopupStyleRedirect;
                case HtmlPopupStyle.XSLStyleSheet:
                    return esriHTMLPopupStyle.esriHTMLPopupStyleXSLStylesheet;
                default:
                    return esriHTMLPopupStyle.esriHTMLPopupStyleTwoColumnTable;
            }
        }

        /// <summary>
        /// Builds the saved-query record from the filter's name and expression, leaves the third
        /// argument null, and passes through whether this filter was the active one.
        /// </summary>
        private static XtDefinitionQueryManagerTool.Query ToQuery(this CIMDefinitionFilter filter, bool isActive)
        {
            return new XtDefinitionQueryManagerTool.Query(filter.Name, filter.DefinitionExpression, null, isActive);
        }

        /// <summary>
        /// Maps the CIM barrier weight onto the matching overposter weight. Values without a case
        /// get no weight.
        /// </summary>
        private static esriBasicOverposterWeight ToOverposterWeight(this BarrierWeight weight)
        {
            switch (weight)
            {
                case BarrierWeight.None:
                    return esriBasicOverposterWeight.esriNoWeight;
                case BarrierWeight.Low:
                    return esriBasicOverposterWeight.esriLowWeight;
                case BarrierWeight.Medium:
                    return esriBasicOverposterWeight.esriMidWeight;
                case BarrierWeight.High:
                    return esriBasicOverposterWeight.esriHighWeight;
                default:
                    return esriBasicOverposterWeight.esriNoWeight;
            }
        }

        /// <summary>
        /// Maps each substitution type to its ArcObjects counterpart. Unrecognised values turn
        /// substitution off.
        /// </summary>
        private static esriSymbolSubstituteType ToSubstituteType(this SymbolSubstitutionType substitutionType)
        {
            switch (substitutionType)
            {
                case SymbolSubstitutionType.None:
                    return esriSymbolSubstituteType.esriSymbolSubstituteNone;
                case SymbolSubstitutionType.Color:
                    return esriSymbolSubstituteType.esriSymbolSubstituteColor;
                case SymbolSubstitutionType.IndividualSubordinate:
                    return esriSymbolSubstituteType.esriSymbolSubstituteIndividualSubordinate;
                case SymbolSubstitutionType.IndividualDominant:
                    return esriSymbolSubstituteType.esriSymbolSubstituteIndividualDominant;
                default:
                    return esriSymbolSubstituteType.esriSymbolSubstituteNone;
            }
        }

        #endregion
    }
}
