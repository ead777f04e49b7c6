/*
 * Imports a KML file into ArcGIS output: it reads the KML tree, turns each placemark geometry into
 * Esri shapes in the WGS84 spatial reference, and writes them through per-geometry-type feature
 * importers under a tree of group layers. Import first checks the time-limited license, then
 * parses the document, counts features for progress, and walks the folder tree recursively with
 * ImportFeatures. Placemark styles are resolved from inline styles, from the document-wide styles
 * list that grows during the walk, or from external KML files named in a style URL. Each distinct
 * style becomes a shared symbol binding per target. Ground overlays go to a lazily created raster
 * workspace, and Dispose releases the source, that workspace and every feature importer.
 */
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace IxdaVan
{
    /// <summary>
    /// Owns one import run. Construct it with options, call Import once, then Dispose it to release
    /// the source and any importers or raster workspace it created.
    /// </summary>
    internal class KmlImporter : IDisposable
    {
        /// <summary>
        /// Also written back to: the constructor replaces options.DataFrame with a copy projected
        /// into spatialReference, so the caller's options object is changed.
        /// </summary>
        private readonly BriteTra.Executors.Kml.ImportFromKml.KmlImportOptions options;
        /// <summary>
        /// WGS84, or its high-precision form when the output workspace reports support. Every
        /// converted geometry is stamped with this reference.
        /// </summary>
        private readonly ISpatialReference spatialReference;
        private readonly INamedDescribed source;
        private readonly PictureMarkerFactory pictureMarkerFactory;
        /// <summary>
        /// Styles gathered from the root document and from each nested KmlDocument, in the order
        /// they are met. Lookups take the first Id match, so an earlier style wins over a later one
        /// with the same Id.
        /// </summary>
        private readonly List<StyleBase> styles;
        /// <summary>
        /// One importer per geometry type and target layer name, found again by GetOrCreateTarget
        /// through MatchesSource.
        /// </summary>
        private readonly List<KmlFeatureImporter> importers;
        private int featureCount;
        /// <summary>
        /// Backing field for Workspace. It stays null until the first ground overlay or the final
        /// result needs it, so Dispose only disposes it if it was created.
        /// </summary>
        private BaseRasterImporter workspace;

        /// <summary>
        /// Counts shapes actually inserted and ground overlays imported. A shape or overlay whose
        /// import throws is logged and not counted.
        /// </summary>
        public int FeatureCount
        {
            get
            {
                return featureCount;
            }

            private set
            {
                featureCount = value;
            }
        }

        /// <summary>
        /// Created on first access from the options, spatial reference and source, then reused for
        /// every overlay and for the OutputTable in the result.
        /// </summary>
        internal BaseRasterImporter Workspace
        {
            get
            {
                return workspace ?? (workspace = ImporterFactory.rpf(options, spatialReference, source));
            }
        }

        /// <summary>
        /// The order matters: the spatial reference is settled first so the data frame can be
        /// projected into it before any geometry is tested against it.
        /// </summary>
        public KmlImporter(BriteTra.Executors.Kml.ImportFromKml.KmlImportOptions options)
        {
            this.options = options;
            spatialReference = SoldeVik.Utils.AL.SpatialReferences.WGS84;
            if (SupportsHighPrecision(options.OutputWorkspace))
            {
                spatialReference = ToHighPrecision(spatialReference);
            }

            if (options.DataFrame != null)
            {
                var g = SoldeVik.Utils.AL.GeometryUtils.CloneAndProject(options.DataFrame, spatialReference);
                options.DataFrame = g;
            }

            // The source's DisplayName is later used as the KML path to parse and as the base
            // directory for external style files.
            source = ImportSourceFactory.CreateSource(this.options.InputFileName);
            pictureMarkerFactory = new PictureMarkerFactory(source.Description);
            importers = new List<KmlFeatureImporter>(3);
            styles = new List<StyleBase>();
            FeatureCount = 0;
        }

        /// <summary>
        /// Importers are disposed last. Each one is disposed even if the import was cancelled
        /// partway.
        /// </summary>
        public void Dispose()
        {
            if (source != null)
            {
                source.Dispose();
            }

            if (workspace != null)
            {
                workspace.Dispose();
            }

            importers.ForEach(x => x.Dispose());
        }

        /// <summary>
        /// Runs the whole import under a progress/cancel helper. It returns the pre-counted leaf
        /// count, not FeatureCount, together with the root group layer and the workspace's output
        /// table.
        /// </summary>
        public BriteTra.Executors.Kml.ImportFromKml.ImportFromKmlResult Import(ESRI.ArcGIS.esriSystem.ITrackCancel trackCancel = null)
        {
            using (var ih = new SoldeVik.Common.Converters.TrackCancelHelper(trackCancel))
            {
                ih.Message = BriteTra.Resources.Resource.ImportFromKmlExecutorTrackerReadingMessage;
                // An empty path cannot be parsed, so the import stops here before any license or
                // parsing work.
                var kml = source.DisplayName;
                if (string.IsNullOrEmpty(kml))
                {
                    throw new ApplicationException();
                }

                // When the license is bound to a host, the stored HostID must be present and equal
                // the current machine code, or the import throws.
                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.NeedHostID)
                {
                    if (!(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID.Value == MachineIdentity.MachineCode))
                    {
                        throw new NullReferenceException();
                    }
                }

                // Perpetual and Trial licenses are checked against a date window, Subscription
                // against remaining days, and None or any other usage type stops the import.
                switch (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType)
                {
                    case LicenseUsageType.Perpetual:
                    case LicenseUsageType.Trial:
                        {
                            // A missing protection date falls back to year 1, which then never
                            // raises the window start.
                            var protectionDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);
                            // s becomes the latest of the protection, creation and activation
                            // dates. e becomes the earliest of the activation limit end, the
                            // expiration date and the protection day-limit end.
                            DateTime s = DateTime.MinValue;
                            DateTime e = DateTime.MaxValue;
                            if (s < protectionDate)
                            {
                                s = protectionDate;
                            }

                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.HasValue)
                            {
                                if (s < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value)
                                {
                                    s = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value;
                                }
                            }

                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.HasValue)
                            {
                                if (s < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value)
                                {
                                    s = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value;
                                }

                                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.HasValue)
                                {
                                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                                    {
                                        // A limit only narrows the window when it is positive. For
                                        // example, 30 days after activation moves e to the
                                        // activation date plus 30 days, unless an earlier end is
                                        // already set.
                                        if (e > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                                        {
                                            e = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                                        }
                                    }
                                }
                            }

                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.HasValue)
                            {
                                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UseExpirationDate)
                                {
                                    if (e > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                                    {
                                        e = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                                    }
                                }
                            }

                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.HasValue)
                            {
                                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value > 0)
                                {
                                    if (e > protectionDate.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value))
                                    {
                                        e = protectionDate.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value);
                                    }
                                }
                            }

                            // One day of slack is allowed on the start side only: the current UTC
                            // time may be up to a day before s, but must not be past e.
                            TimeSpan maxRoundingErrorTimeSpan = new TimeSpan(1, 0, 0, 0);
                            var runtime = DateTime.Now;
                            var universalRuntime = runtime.ToUniversalTime();
                            if (!(s <= universalRuntime + maxRoundingErrorTimeSpan) || !(universalRuntime <= e))
                            {
                                throw new InvalidCastException();
                            }

                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
                            {
                                throw new NullReferenceException();
                            }
                        }

                        break;

                    case LicenseUsageType.Subscription:
                        {
                            // A subscription with no DaysLeftByUsageType value passes. When the
                            // main days are used up, it still passes while extra days remain.
                            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.HasValue)
                            {
                                var timeLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
                                if (timeLeft.TotalSeconds <= 0d)
                                {
                                    var extraTimeLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
                                    if (!extraTimeLeft.HasValue || extraTimeLeft.Value.TotalSeconds <= 0d)
                                    {
                                        throw new Exception();
                                    }
                                }
                            }
                        }

                        break;

                    case LicenseUsageType.None:
                        throw new SoldeVik.XtlsLicenseException();

                    default:
                        throw new SoldeVik.XtlsInvalidLicenseException();
                }

                // Parsing happens only after the license check. Cancellation is checked right
                // after, because loading can be slow.
                var doc = KmlParser.LoadXml(kml);
                var reader = new KmlDocument2();
                reader.__ndda48569bfc6d60795556a5d(doc);
                if (ih.CancellationPending)
                {
                    throw new OperationCanceledException();
                }

                // The progress range is the number of leaf items (anything that is not a
                // container). Progress steps only for placemarks and overlays, so other leaf kinds
                // leave the bar short of MaxRange.
                int count = CountFeatures(reader.Features2);
                ih.Message = string.Format(BriteTra.Resources.Resource.ImportFromKmlExecutorTrackerProcessingMessage, 1, count);
                ih.MinRange = 0;
                ih.MaxRange = count;
                ih.StepValue = 1;
                if (ih.CancellationPending)
                {
                    throw new OperationCanceledException();
                }

                // Named after the output dataset. Sub-group layers and feature layers are added
                // under it as the walk goes on.
                var rootGroupLayer = new GroupLayerClass() { Name = options.OutputDatasetBasename };
                var content = reader.Content;
                // Root document styles must be in the list before the walk, so placemarks anywhere
                // in the file can reference them.
                if (content is KmlDocument document)
                {
                    var documentStyles = document.Styles;
                    if (documentStyles != null)
                    {
                        styles.AddRange(documentStyles);
                    }
                }

                ImportFeatures(content != null ? content.Features : null, rootGroupLayer, ih);
                // Spatial indexes are built only after all features are inserted, and only when
                // the output is a feature class.
                if (options.CreateSpatialIndex && options.TableType == SoldeVik.Utils.AL.GxTableType.FeatureClass)
                {
                    foreach (var item in importers)
                    {
                        SoldeVik.Utils.AL.FeatureClassUtils.CreateSpatialIndex(item.FeatureClass);
                    }
                }

                if (!string.IsNullOrEmpty(options.OutputLayer))
                {
                    // Saves the same group layer tree that is returned, so the layer file and the
                    // result show the same structure.
                    var lf = new LayerFileClass();
                    lf.New(options.OutputLayer);
                    lf.ReplaceContents((ILayer)rootGroupLayer);
                    lf.Save();
                }

                return new BriteTra.Executors.Kml.ImportFromKml.ImportFromKmlResult(count, rootGroupLayer, Workspace.OutputTable);
            }
        }

        /// <summary>
        /// Recursive depth-first walk. Documents and folders recurse into their children under the
        /// layer chosen by GetTargetLayer, placemarks are imported, and ground overlays go to the
        /// raster workspace. Other item types are skipped.
        /// </summary>
        private void ImportFeatures(IEnumerable<global::IxdaVan.KmlFeature> items, IGroupLayer parentLayer, SoldeVik.Common.Converters.TrackCancelHelper trackCancel)
        {
            if (items == null)
            {
                return;
            }

            foreach (var item in items)
            {
                // Checked once per item at every depth, so a cancel stops the walk at the next
                // item.
                if (trackCancel.CancellationPending)
                {
                    throw new OperationCanceledException();
                }

                trackCancel.Message = string.Format(BriteTra.Resources.Resource.ImportFromKmlExecutorTrackerProcessingMessage, trackCancel.Position, trackCancel.MaxRange);
                // Styles of a nested document are appended when it is reached, so only placemarks
                // walked after this point can find them.
                if (item is KmlDocument document)
                {
                    var documentStyles = document.Styles;
                    if (documentStyles != null)
                    {
                        styles.AddRange(documentStyles);
                    }

                    var subLayer = GetTargetLayer(parentLayer, document.Name);
                    ImportFeatures(document.Children, subLayer, trackCancel);
                }
                else if (item is KmlFolder folder)
                {
                    var subLayer = GetTargetLayer(parentLayer, folder.Name);
                    ImportFeatures(folder.Children, subLayer, trackCancel);
                }
                else if (item is Placemark placemark)
                {
                    ImportPlacemark(placemark, parentLayer);
                    // Steps even when ImportPlacemark skipped the placemark or all its shapes
                    // failed, so the progress position tracks items, not inserted features.
                    trackCancel.Step();
                }
                else if (item is GroundOverlay overlay)
                {
                    // A failing overlay is logged and skipped, and the walk goes on.
                    try
                    {
                        Workspace.ImportRaster(overlay, parentLayer);
                        FeatureCount++;
                    }
                    catch (Exception e)
                    {
                        SoldeVik.IxdaVan.Logging.Logger.Error(e);
                    }

                    trackCancel.Step();
                }
            }
        }

        /// <summary>
        /// With SplitByFolders, each document or folder gets its own new group layer under the
        /// parent. Two folders with the same name get two layers. Without it, everything stays in
        /// the parent layer.
        /// </summary>
        private IGroupLayer GetTargetLayer(IGroupLayer parentLayer, string currentFolderName)
        {
            IGroupLayer result = parentLayer;
            if (options.SplitByFolders)
            {
                result = new GroupLayerClass() { Name = currentFolderName };
                parentLayer.Add((ILayer)result);
            }

            return result;
        }

        /// <summary>
        /// Turns one placemark into zero or more inserted features: one per converted shape that is
        /// not null. Each shape goes to the importer for its geometry type, and for its folder path
        /// when splitting.
        /// </summary>
        private void ImportPlacemark(Placemark placemark, IGroupLayer parentLayer)
        {
            if (placemark.Geometry == null)
            {
                return;
            }

            // Visibility is only checked when the option asks for it. Otherwise hidden placemarks
            // are imported too.
            if (options.ImportVisiblePlacemarksOnly && !placemark.IsVisible)
            {
                return;
            }

            var currentStyles = placemark.Styles;
            // Only the first inline style is used. A style map there is reduced to its normal
            // entry by ResolveStyle.
            var currentStyle = currentStyles != null && currentStyles.Count > 0 ? ResolveStyle(currentStyles[0]) : null;

            // The Snippet value is treated as a style URL of the form "file#id" or "#id" (see
            // FindStyle).
            var sharedStyle = !string.IsNullOrEmpty(placemark.Snippet) ? FindStyle(styles, placemark.Snippet) : null;

            var shapes = SplitGeometry(placemark.Geometry);
            if (shapes == null)
            {
                return;
            }

            if (shapes.Count == 0)
            {
                return;
            }

            // Null shapes are the ones dropped by the data-frame test or by a failed conversion in
            // the Convert methods.
            foreach (var shape in shapes.Where(x => x != null && x.Geometry != null))
            {
                var geometry = shape.Geometry;
                // With SplitByFolders, each folder path gets its own importer per geometry type.
                // For example, points in folders A and B make two point importers. Without it the
                // name is null, so all points share one importer.
                var layerName = options.SplitByFolders ? placemark.Parent.FullPath : null;
                var target = GetOrCreateTarget(geometry.GeometryType, parentLayer, layerName);
                try
                {
                    // Simplify runs before symbol lookup, so the geometry type tests in FindSymbol
                    // see the simplified geometry.
                    geometry = SoldeVik.Utils.AL.GeometryUtils.Simplify(geometry);
                    var symbolBinding = FindSymbol(currentStyle, sharedStyle, geometry, target.PrimaryPlacemarks);
                    var labelBinding = FindLabel(currentStyle, sharedStyle, target.SecondaryPlacemarks);
                    var values = AttributeValueResolver.ReadFeatureValues(target.Attributes, placemark, shape);
                    // The binding caption (its numeric id as a string) is stored in the service
                    // fields and used as the renderer key. An empty string marks a shape with no
                    // resolved symbol or label.
                    var symbologyId = symbolBinding != null ? symbolBinding.Caption : string.Empty;
                    var labelingId = labelBinding != null ? labelBinding.Caption : string.Empty;
                    var serviceValues = new Dictionary<BriteTra.Executors.Kml.ImportFromKml.ServiceFieldType, object>()
                    {
                        { BriteTra.Executors.Kml.ImportFromKml.ServiceFieldType.Symbology, symbologyId },
                        { BriteTra.Executors.Kml.ImportFromKml.ServiceFieldType.Labeling, labelingId },
                    };
                    target.InsertFeature(geometry, values, serviceValues);
                    target.AddToRenderer(symbologyId, symbolBinding);
                    // Labels are attached as annotation only for point geometries. Lines and
                    // polygons still get a Labeling value in their service field.
                    if (geometry is IPoint)
                    {
                        target.AddAnnotation(labelingId, labelBinding);
                    }

                    FeatureCount++;
                }
                catch (Exception e)
                {
                    SoldeVik.IxdaVan.Logging.Logger.Error(e);
                }
            }
        }

        /// <summary>
        /// Picks or creates the shared symbol for a shape. The inline style wins, and the shared
        /// style fills in only when the inline part is empty or default. The merge writes into the
        /// placemark's own style object, so the merged values stay on it.
        /// </summary>
        private ElementBinding FindSymbol(StyleDefinition placemarkStyle, StyleDefinition styleMapStyle, IGeometry shape, List<ElementBinding> bindings)
        {
            if (placemarkStyle == null && styleMapStyle == null)
            {
                return null;
            }

            if (shape is IPoint)
            {
                var styleIcon = placemarkStyle != null ? placemarkStyle.Font : null;
                var styleMapIcon = styleMapStyle != null ? styleMapStyle.Font : null;
                IconStyle cachedIcon = null;
                if (styleIcon != null)
                {
                    if (styleIcon.IsEmpty())
                    {
                        if (styleMapIcon != null)
                        {
                            styleIcon.MergeFrom(styleMapIcon);
                        }
                    }

                    cachedIcon = styleIcon;
                }
                else if (styleMapIcon != null)
                {
                    cachedIcon = styleMapIcon;
                }

                if (cachedIcon == null)
                {
                    return null;
                }

                // Reuses the first binding whose icon equals the chosen one, so equal icons across
                // placemarks share one symbol and one renderer class.
                foreach (var binding in bindings)
                {
                    if (binding.Style.Font != null && binding.Style.Font.Equals(cachedIcon))
                    {
                        return binding;
                    }
                }

                var markerSymbol = SymbolConverter.CreateMarkerSymbol(cachedIcon, pictureMarkerFactory);
                // Ids are the list count before adding, so bindings are numbered "0", "1", "2" in
                // creation order per target. The third distinct icon gets "2".
                var id = bindings.Count.ToString(CultureInfo.InvariantCulture);
                var result = new ElementBinding(markerSymbol, id, new StyleDefinition() { Font = cachedIcon });
                bindings.Add(result);
                return result;
            }

            if (shape is IPolyline)
            {
                var styleLine = placemarkStyle != null ? placemarkStyle.Border : null;
                var styleMapLine = styleMapStyle != null ? styleMapStyle.Border : null;
                LineStyle cachedLine = null;
                if (styleLine != null)
                {
                    if (styleLine.IsDefault())
                    {
                        if (styleMapLine != null)
                        {
                            styleLine.CopyFrom(styleMapLine);
                        }
                    }

                    cachedLine = styleLine;
                }
                else if (styleMapLine != null)
                {
                    cachedLine = styleMapLine;
                }

                if (cachedLine == null)
                {
                    return null;
                }

                foreach (var binding in bindings)
                {
                    if (binding.Style.Border != null && binding.Style.Border.Equals(cachedLine))
                    {
                        return binding;
                    }
                }

                var lineSymbol = SymbolConverter.CreateLineSymbol(cachedLine);
                var id = bindings.Count.ToString(CultureInfo.InvariantCulture);
                var result = new ElementBinding(lineSymbol, id, new StyleDefinition() { Border = cachedLine });
                bindings.Add(result);
                return result;
            }

            // Geometry types other than point, polyline and polygon get no symbol.
            if (!(shape is IPolygon))
            {
                return null;
            }

            // Polygons combine two style parts: the fill part from Alignment and the outline from
            // Border. A symbol is built if either one is present.
            var stylePoly = placemarkStyle != null ? placemarkStyle.Alignment : null;
            var styleMapPoly = styleMapStyle != null ? styleMapStyle.Alignment : null;
            PolyStyle cachedPoly = null;
            if (stylePoly != null)
            {
                if (stylePoly.HasExplicitValue())
                {
                    if (styleMapPoly != null)
                    {
                        stylePoly.MergeFrom(styleMapPoly);
                    }
                }

                cachedPoly = stylePoly;
            }
            else if (styleMapPoly != null)
            {
                cachedPoly = styleMapPoly;
            }

            var styleOutline = placemarkStyle != null ? placemarkStyle.Border : null;
            var styleMapOutline = styleMapStyle != null ? styleMapStyle.Border : null;
            LineStyle cachedOutline = null;
            if (styleOutline != null)
            {
                if (styleOutline.IsDefault())
                {
                    if (styleMapOutline != null)
                    {
                        styleOutline.CopyFrom(styleMapOutline);
                    }
                }

                cachedOutline = styleOutline;
            }
            else if (styleMapOutline != null)
            {
                cachedOutline = styleMapOutline;
            }

            if (cachedPoly == null && cachedOutline == null)
            {
                return null;
            }

            // An existing binding is reused only when both its outline and fill are set and equal
            // the chosen pair. A pair with a null part always creates a new binding.
            foreach (var binding in bindings)
            {
                if (binding.Style.Border != null && binding.Style.Border.Equals(cachedOutline)
                    && binding.Style.Alignment != null && binding.Style.Alignment.Equals(cachedPoly))
                {
                    return binding;
                }
            }

            var fillSymbol = SymbolConverter.CreateFillSymbol(cachedPoly, cachedOutline);
            var currentId = bindings.Count.ToString(CultureInfo.InvariantCulture);
            var style = new StyleDefinition();
            style.Border = cachedOutline;
            style.Alignment = cachedPoly;
            var fillBinding = new ElementBinding(fillSymbol, currentId, style);
            bindings.Add(fillBinding);
            return fillBinding;
        }

        /// <summary>
        /// Same pattern as FindSymbol, but for the label part (the Fill member). Any exception
        /// while merging, comparing or building the text symbol is logged and treated as no label.
        /// </summary>
        private ElementBinding FindLabel(StyleDefinition placemarkStyle, StyleDefinition styleMapStyle, List<ElementBinding> bindings)
        {
            if (placemarkStyle == null && styleMapStyle == null)
            {
                return null;
            }

            try
            {
                LabelStyle cachedLabel = null;
                var styleLabel = placemarkStyle != null ? placemarkStyle.Fill : null;
                var styleMapLabel = styleMapStyle != null ? styleMapStyle.Fill : null;
                if (styleLabel != null)
                {
                    if (styleLabel.IsEmpty())
                    {
                        if (styleMapLabel != null)
                        {
                            styleLabel.MergeFrom(styleMapLabel);
                        }
                    }

                    cachedLabel = styleLabel;
                }
                else if (styleMapLabel != null)
                {
                    cachedLabel = styleMapLabel;
                }

                if (cachedLabel == null)
                {
                    return null;
                }

                foreach (var binding in bindings)
                {
                    var existing = binding.Style != null ? binding.Style.Fill : null;
                    if (existing != null && existing.Equals(cachedLabel))
                    {
                        return binding;
                    }
                }

                var textSymbol = SymbolConverter.CreateTextSymbol(cachedLabel);
                var id = bindings.Count.ToString(CultureInfo.InvariantCulture);
                var result = new ElementBinding(textSymbol, id, new StyleDefinition() { Fill = cachedLabel });
                bindings.Add(result);
                return result;
            }
            catch (Exception ex)
            {
                SoldeVik.IxdaVan.Logging.Logger.Error(ex);
            }

            return null;
        }

        /// <summary>
        /// Resolves a "file#id" reference. "#id" searches the given list, "other.kml#id" loads
        /// styles from that file relative to the source's directory, and a value with no '#' or
        /// with more than one '#' (such as "a#b#c") gives null.
        /// </summary>
        private StyleDefinition FindStyle(List<StyleBase> styleList, string styleName)
        {
            var styleId = styleName.Split(new char[] { '#' });
            if (styleId.Length != 2)
            {
                return null;
            }

            var id = styleId[0];
            var style = styleId[1];
            if (string.IsNullOrEmpty(id))
            {
                return FindLocalStyle(styleList, style);
            }

            var wd = System.IO.Path.GetDirectoryName(source.DisplayName);
            // The download is disposed as soon as its styles are read, so the returned style
            // objects must not depend on the file still existing.
            using (var download = new TemporaryDownload(id, wd))
            {
                if (string.IsNullOrEmpty(download.FilePath))
                {
                    return null;
                }

                // The external file is read again on every lookup, because loaded styles are not
                // cached.
                var externalStyles = LoadStyles(download.FilePath);
                return FindLocalStyle(externalStyles, style);
            }
        }

        private List<StyleBase> LoadStyles(string filename)
        {
            var result = new List<StyleBase>();
            // DTDs are ignored and no external resolver is used, so loading a style file fetches
            // nothing else.
            var settings = new XmlReaderSettings() { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            XDocument document;
            using (var reader = XmlReader.Create(filename, settings))
            {
                document = XDocument.Load(reader);
            }

            foreach (var node in document.Elements())
            {
                result.AddRange(ReadStyles(node));
            }

            return result;
        }

        /// <summary>
        /// Collects style elements anywhere in the tree. Recursion stops at a known style tag, so
        /// styles nested inside another style element are not collected separately.
        /// </summary>
        private IEnumerable<StyleBase> ReadStyles(XElement element)
        {
            var result = new List<StyleBase>();
            if (StyleBase.KnownTags.Any(x => x.Equals(element.Name.LocalName)))
            {
                var value = StyleBase.Create(element);
                if (value != null)
                {
                    result.Add(value);
                }
            }
            else
            {
                foreach (var child in element.Elements())
                {
                    result.AddRange(ReadStyles(child));
                }
            }

            return result;
        }

        /// <summary>
        /// Reduces a style or style map to one concrete style. For a map, the Normal pair is used,
        /// or the first pair if there is none, and its inline style is preferred over its URL.
        /// </summary>
        private StyleDefinition ResolveStyle(StyleBase style)
        {
            if (style is StyleDefinition definition)
            {
                return definition;
            }

            if (style is StyleMapDefinition styleMap)
            {
                if (styleMap.Entries != null && styleMap.Entries.Count > 0)
                {
                    var current = styleMap.Entries.FirstOrDefault(x => x.Key == StyleMapPair.StyleMapKey.Normal) ?? styleMap.Entries[0];
                    if (current.Style != null)
                    {
                        return current.Style;
                    }

                    if (!string.IsNullOrEmpty(current.StyleUrl))
                    {
                        return FindStyle(styles, current.StyleUrl);
                    }
                }
            }

            return null;
        }

        private StyleDefinition FindLocalStyle(List<StyleBase> styleList, string styleName)
        {
            if (styleList == null || styleList.Count == 0)
            {
                return null;
            }

            // The first style with a matching Id wins, so duplicate Ids resolve to whichever was
            // added first.
            var selected = styleList.FirstOrDefault(x => string.Equals(styleName, x.Id));
            if (selected is StyleDefinition definition)
            {
                return definition;
            }

            if (!(selected is StyleMapDefinition styleMap))
            {
                return null;
            }

            if (styleMap.Entries == null || styleMap.Entries.Count == 0)
            {
                return null;
            }

            // A map entry's URL is looked up first in the same list (for example, the external
            // file's styles) and then in the document styles.
            var mapStyle = styleMap.Entries.FirstOrDefault(x => x.Key == StyleMapPair.StyleMapKey.Normal) ?? styleMap.Entries[0];
            if (mapStyle.Style != null)
            {
                return mapStyle.Style;
            }

            if (!string.IsNullOrEmpty(mapStyle.StyleUrl))
            {
                var result = FindStyle(styleList, mapStyle.StyleUrl);
                result = result ?? FindStyle(styles, mapStyle.StyleUrl);
                return result;
            }

            return null;
        }

        /// <summary>
        /// Dispatches on the KML geometry kind. Single geometries give a list with one entry that
        /// may be null when dropped. Tracks give several entries, and unknown kinds give an empty
        /// list.
        /// </summary>
        private List<KmlFeature> SplitGeometry(KmlGeometry geometry)
        {
            var result = new List<KmlFeature>();
            if (geometry is MultiGeometry multiGeometry)
            {
                return SplitMultiGeometry(multiGeometry);
            }

            if (geometry is Point2 point)
            {
                result.Add(ConvertPoint(point));
                return result;
            }

            if (geometry is LineString lineString)
            {
                result.Add(ConvertLineStrings(Enumerable.Repeat(lineString, 1).ToList()));
                return result;
            }

            if (geometry is LinearRing ring)
            {
                result.Add(ConvertLinearRings(Enumerable.Repeat(ring, 1).ToList()));
                return result;
            }

            if (geometry is PolygonElement polygon)
            {
                result.Add(ConvertPolygons(Enumerable.Repeat(polygon, 1).ToList()));
                return result;
            }

            if (geometry is KmlTrack track)
            {
                result.AddRange(ConvertTrack(track));
                return result;
            }

            if (geometry is MultiTrack multiTrack)
            {
                result.AddRange(ConvertMultiTrack(multiTrack));
                return result;
            }

            return result;
        }

        /// <summary>
        /// Output is grouped by kind, not kept in source order: nested multi-geometries first, then
        /// points, lines, rings, polygons, tracks and multi-tracks. Each point becomes its own
        /// feature.
        /// </summary>
        private List<KmlFeature> SplitMultiGeometry(MultiGeometry geometry)
        {
            var shapes = new List<KmlFeature>();
            foreach (var item in geometry.Geometries.OfType<MultiGeometry>())
            {
                shapes.AddRange(SplitMultiGeometry(item));
            }

            var points = geometry.Geometries.OfType<Point2>().Select(ConvertPoint).ToList();
            if (points.Count > 0)
            {
                shapes.AddRange(points);
            }

            shapes.AddRange(ConvertGrouped<LineString>(geometry.Geometries, ConvertLineStrings));
            shapes.AddRange(ConvertGrouped<LinearRing>(geometry.Geometries, ConvertLinearRings));
            shapes.AddRange(ConvertGrouped<PolygonElement>(geometry.Geometries, ConvertPolygons));
            foreach (var track in geometry.Geometries.OfType<KmlTrack>().ToList())
            {
                shapes.AddRange(ConvertTrack(track));
            }

            foreach (var multiTrack in geometry.Geometries.OfType<MultiTrack>().ToList())
            {
                shapes.AddRange(ConvertMultiTrack(multiTrack));
            }

            return shapes;
        }

        /// <summary>
        /// Parts of one kind merge into a single multipart feature only when all share IsEnabled,
        /// Extrude and AltitudeMode. For example, three line strings with the same settings give
        /// one feature, and if one differs they give three. The per-item Select is lazy and runs
        /// when the caller's AddRange enumerates it.
        /// </summary>
        private IEnumerable<KmlFeature> ConvertGrouped<T>(IEnumerable<KmlGeometry> geometries, Func<List<T>, KmlFeature> convert)
            where T : IExtrusionSettings, IEnableable
        {
            var items = geometries.OfType<T>().ToList();
            if (items.Count == 0)
            {
                return new List<KmlFeature>();
            }

            var template = items[0];
            if (items.Any(x => !object.Equals(x.IsEnabled, template.IsEnabled)
                || !object.Equals(x.Extrude, template.Extrude)
                || !object.Equals(x.AltitudeMode, template.AltitudeMode)))
            {
                return items.Select(x => convert(Enumerable.Repeat(x, 1).ToList()));
            }

            return Enumerable.Repeat(convert(items), 1);
        }

        private KmlFeature ConvertPoint(Point2 point)
        {
            // A point must lie strictly Within the data frame to be kept, while lines, polygons
            // and tracks are kept unless fully Disjoint from it.
            var newPoint = EsriConverter.ToEsriPoint(point.Coordinates, options.KeepZCoordinate);
            if (newPoint == null)
            {
                return null;
            }

            newPoint.SpatialReference = spatialReference;
            // Z-awareness is set only after the spatial reference is assigned, and only when Z
            // values are kept.
            if (options.KeepZCoordinate)
            {
                if (newPoint is IZAware zAwareG)
                {
                    zAwareG.ZAware = true;
                }
            }

            if (options.WithinDataframe && options.DataFrame != null)
            {
                if (newPoint is IRelationalOperator relGeometry)
                {
                    if (!relGeometry.Within(options.DataFrame))
                    {
                        return null;
                    }
                }
            }

            var shape = new KmlFeature()
            {
                Geometry = newPoint,
                Attributes = new Dictionary<BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType, object>()
                {
                    { BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Extrude, point.Extrude },
                    { BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.AltitudeMode, point.AltitudeMode },
                },
            };
            return shape;
        }

        /// <summary>
        /// Builds one polyline from all given line strings. The Extrude, AltitudeMode and
        /// Tessellate attributes come from the first line, which the grouping in ConvertGrouped
        /// makes match across the group.
        /// </summary>
        private KmlFeature ConvertLineStrings(List<LineString> geometries)
        {
            var polyline = EsriConverter.ToPointList(geometries, options.KeepZCoordinate);
            if (polyline == null)
            {
                return null;
            }

            polyline.SpatialReference = spatialReference;
            if (options.KeepZCoordinate)
            {
                if (polyline is IZAware zAwareG)
                {
                    zAwareG.ZAware = true;
                }
            }

            if (options.WithinDataframe && options.DataFrame != null)
            {
                if (polyline is IRelationalOperator relGeometry)
                {
                    if (relGeometry.Disjoint(options.DataFrame))
                    {
                        return null;
                    }
                }
            }

            var shape = new KmlFeature()
            {
                Geometry = polyline,
                Attributes = new Dictionary<BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType, object>()
                {
                    { BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Extrude, geometries[0].Extrude },
                    { BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.AltitudeMode, geometries[0].AltitudeMode },
                    { BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Tessellate, geometries[0].Tessellate },
                },
            };
            return shape;
        }

        /// <summary>
        /// Same as ConvertLineStrings but for linear rings: attributes come from the first ring.
        /// </summary>
        private KmlFeature ConvertLinearRings(List<LinearRing> geometries)
        {
            var polyline = EsriConverter.ToPointList(geometries, options.KeepZCoordinate);
            if (polyline == null)
            {
                return null;
            }

            polyline.SpatialReference = spatialReference;
            if (options.KeepZCoordinate)
            {
                if (polyline is IZAware zAwareG)
                {
                    zAwareG.ZAware = true;
                }
            }

            if (options.WithinDataframe && options.DataFrame != null)
            {
                if (polyline is IRelationalOperator relGeometry)
                {
                    if (relGeometry.Disjoint(options.DataFrame))
                    {
                        return null;
                    }
                }
            }

            var shape = new KmlFeature()
            {
                Geometry = polyline,
                Attributes = new Dictionary<BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType, object>()
                {
                    { BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Extrude, geometries[0].Extrude },
                    { BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.AltitudeMode, geometries[0].AltitudeMode },
                    { BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Tessellate, geometries[0].Tessellate },
                },
            };
            return shape;
        }

        /// <summary>
        /// Same pattern for polygons: one output geometry from all given polygons, with attributes
        /// from the first.
        /// </summary>
        private KmlFeature ConvertPolygons(List<PolygonElement> geometries)
        {
            var polygon = EsriConverter.ToPointList(geometries, options.KeepZCoordinate);
            if (polygon == null)
            {
                return null;
            }

            polygon.SpatialReference = spatialReference;
            if (options.KeepZCoordinate)
            {
                if (polygon is IZAware zAwareG)
                {
                    zAwareG.ZAware = true;
                }
            }

            if (options.WithinDataframe && options.DataFrame != null)
            {
                if (polygon is IRelationalOperator relGeometry)
                {
                    if (relGeometry.Disjoint(options.DataFrame))
                    {
                        return null;
                    }
                }
            }

            var shape = new KmlFeature()
            {
                Geometry = polygon,
                Attributes = new Dictionary<BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType, object>()
                {
                    { BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Extrude, geometries[0].Extrude },
                    { BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.AltitudeMode, geometries[0].AltitudeMode },
                    { BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Tessellate, geometries[0].Tessellate },
                },
            };
            return shape;
        }

        /// <summary>
        /// A track gives one path feature followed by one point feature per vertex. If the path is
        /// dropped, the vertex points are not produced either.
        /// </summary>
        private IEnumerable<KmlFeature> ConvertTrack(KmlTrack track)
        {
            var shapes = new List<KmlFeature>();
            var polyline = EsriConverter.ToPath(track, options.KeepZCoordinate);
            if (polyline == null)
            {
                return shapes;
            }

            polyline.SpatialReference = spatialReference;
            if (options.KeepZCoordinate)
            {
                if (polyline is IZAware zAwareG)
                {
                    zAwareG.ZAware = true;
                }
            }

            if (options.WithinDataframe && options.DataFrame != null)
            {
                if (polyline is IRelationalOperator relGeometry)
                {
                    if (relGeometry.Disjoint(options.DataFrame))
                    {
                        return shapes;
                    }
                }
            }

            var shape = new KmlFeature()
            {
                Geometry = polyline,
                Attributes = new Dictionary<BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType, object>()
                {
                    { BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.AltitudeMode, track.AltitudeMode },
                },
            };
            shapes.Add(shape);
            shapes.AddRange(ConvertTrackPoints(track));
            return shapes;
        }

        /// <summary>
        /// Converts each track vertex to a point feature. localCounter lines each vertex up with
        /// the same index in every extended-data value array and in track.Coordinates, and a
        /// shorter array gives null for that index.
        /// </summary>
        private IEnumerable<KmlFeature> ConvertTrackPoints(KmlTrack track)
        {
            var shapes = new List<KmlFeature>();
            var newGeometries = EsriConverter.ToPointList(Enumerable.Repeat(track, 1).ToList(), options.KeepZCoordinate);
            if (newGeometries == null)
            {
                return shapes;
            }

            var localCounter = 0;
            foreach (var vertex in newGeometries)
            {
                vertex.SpatialReference = spatialReference;
                if (options.KeepZCoordinate)
                {
                    if (vertex is IZAware zAwareG)
                    {
                        zAwareG.ZAware = true;
                    }
                }

                // When any vertex falls outside the data frame, the method returns an empty list,
                // dropping all vertex points of this track.
                if (options.WithinDataframe && options.DataFrame != null)
                {
                    if (vertex is IRelationalOperator relGeometry)
                    {
                        if (relGeometry.Disjoint(options.DataFrame))
                        {
                            return new List<KmlFeature>();
                        }
                    }
                }

                // Per-vertex schema values, keyed by field name. A field name repeated across
                // schema entries makes Dictionary.Add throw.
                var attributes = new Dictionary<string, object>();
                var schemas = track.ExtendedData.anwp;
                if (schemas != null)
                {
                    foreach (var schemaData in schemas)
                    {
                        var arrays = schemaData.Arrays;
                        if (arrays != null)
                        {
                            foreach (var field in arrays)
                            {
                                attributes.Add(field.Name, field.Values.Count > localCounter ? field.Values[localCounter] : null);
                            }
                        }
                    }
                }

                var shape = new KmlFeature()
                {
                    Geometry = vertex,
                    Attributes = new Dictionary<BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType, object>()
                    {
                        { BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.AltitudeMode, track.AltitudeMode },
                        { BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.TimeStampWhen, track.Coordinates.Count > localCounter ? track.Coordinates[localCounter] : null },
                        { BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Schema, attributes },
                    },
                };
                shapes.Add(shape);
                localCounter++;
            }

            return shapes;
        }

        /// <summary>
        /// One multipart polyline for the whole multi-track, followed by the vertex points of each
        /// of its tracks in order.
        /// </summary>
        private IEnumerable<KmlFeature> ConvertMultiTrack(MultiTrack geometry)
        {
            var shapes = new List<KmlFeature>();
            var polyline = EsriConverter.ToMultiPolyline(geometry, options.KeepZCoordinate);
            if (polyline == null)
            {
                return shapes;
            }

            polyline.SpatialReference = spatialReference;
            if (options.KeepZCoordinate)
            {
                if (polyline is IZAware zAwareG)
                {
                    zAwareG.ZAware = true;
                }
            }

            if (options.WithinDataframe && options.DataFrame != null)
            {
                if (polyline is IRelationalOperator relGeometry)
                {
                    if (relGeometry.Disjoint(options.DataFrame))
                    {
                        return shapes;
                    }
                }
            }

            var shape = new KmlFeature()
            {
                Geometry = polyline,
                Attributes = new Dictionary<BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType, object>()
                {
                    { BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.AltitudeMode, geometry.AltitudeMode },
                },
            };
            shapes.Add(shape);
            foreach (var track in geometry.Tracks)
            {
                shapes.AddRange(ConvertTrackPoints(track));
            }

            return shapes;
        }

        /// <summary>
        /// A null workspace, or one whose support cannot be read, keeps normal precision.
        /// </summary>
        private bool SupportsHighPrecision(ESRI.ArcGIS.Geodatabase.IWorkspace workspace)
        {
            var result = false;
            if (workspace != null)
            {
                SoldeVik.Utils.AL.WorkspaceExtensions.TryGetSupportsHighPrecisionStorage(workspace, out result);
            }

            return result;
        }

        /// <summary>
        /// Returns the input unchanged when it is already high precision, does not expose precision
        /// control, or the factory lacks the high-precision constructor.
        /// </summary>
        private ISpatialReference ToHighPrecision(ISpatialReference spatialReference)
        {
            var precisionSupport = spatialReference as IControlPrecision2;
            if (precisionSupport != null && !precisionSupport.IsHighPrecision)
            {
                if (SoldeVik.Utils.AL.SpatialReference.CreateFactory() is ISpatialReferenceFactory3 factory)
                {
                    return factory.ConstructHighPrecisionSpatialReference(spatialReference, -1, 0, 0);
                }
            }

            return spatialReference;
        }

        /// <summary>
        /// Containers are not counted themselves. Only their leaf items are, recursively, so a
        /// folder holding two placemarks and a subfolder with one placemark counts 3.
        /// </summary>
        private int CountFeatures(List<global::IxdaVan.KmlFeature> items)
        {
            var result = 0;
            foreach (var item in items)
            {
                if (item is BriteTra.Executors.Kml.IKmlContainer container)
                {
                    result += CountFeatures(container.Features);
                }
                else
                {
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// Finds the importer for this geometry type and layer name, or creates one and adds its
        /// feature layer to the parent. Only a new importer is added to the layer tree, so later
        /// shapes of the same kind in another parent folder go to the first layer created.
        /// </summary>
        internal KmlFeatureImporter GetOrCreateTarget(esriGeometryType geometryType, IGroupLayer parent, string name)
        {
            var target = importers.FirstOrDefault(x => x.MatchesSource(geometryType, name));
            if (target == null)
            {
                target = new KmlFeatureImporter(geometryType, name, options, spatialReference, pictureMarkerFactory);
                if (target == null || parent == null)
                {
                    return null;
                }

                parent.Add((ILayer)target.FeatureLayer);
                importers.Add(target);
            }

            return target;
        }

        /// <summary>
        /// A converted shape: an Esri geometry plus the KML attributes to write for it. Inside
        /// KmlImporter, the plain name KmlFeature means this class, while the KML tree items are
        /// written as global::IxdaVan.KmlFeature.
        /// </summary>
        internal class KmlFeature
        {
            private IGeometry geometry;

            /// <summary>
            /// Holds only the keys set by the converter that built the shape. For example, track
            /// vertices carry AltitudeMode, TimeStampWhen and Schema, but no Extrude.
            /// </summary>
            private Dictionary<BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType, object> attributes;

            internal IGeometry Geometry
            {
                get
                {
                    return geometry;
                }

                set
                {
                    geometry = value;
                }
            }

            internal Dictionary<BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType, object> Attributes
            {
                get
                {
                    return attributes;
                }

                set
                {
                    attributes = value;
                }
            }
        }
    }
}
