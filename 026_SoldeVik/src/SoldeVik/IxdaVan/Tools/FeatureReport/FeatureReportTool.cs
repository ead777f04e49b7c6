/*
 * Gathers what a feature report needs from the active map: template files, candidate layers, clip
 * and extent geometry, and drawing of layers and highlighted features onto a display. Template
 * lookup reads a culture-specific subfolder of a configurable directory, or else that directory
 * itself, and can put the installed defaults in front of the results. Layer lists come from the
 * focus map of the document captured in the constructor and are filtered through IsAppropriate,
 * which defers to the identify tool singleton. The private static helpers all take feature shapes
 * through GetGeometry, which copies and projects them, before unioning them into a clip boundary,
 * padding an extent or painting them with renderer or fallback symbols. The properties hold report
 * options, several marked customizable with attribute-declared defaults, and two of them fall back
 * to document values when left unset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Document;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.FeatureReport.Template;
using SoldeVik.IxdaVan.Tools.IdentifyPro;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.Tools.FeatureReport
{
    [Customization.XtCustomizableTool(Customization.XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    public class FeatureReportTool : XtBaseSimpleTool, global::IxdaVan.ILayerSelector
    {
        /// <summary>
        /// Used only in GetLayers, to match visible map layers against the document's selected
        /// layers.
        /// </summary>
        private static readonly IEqualityComparer<IXtLayer> LayerEqualityComparer = new global::IxdaVan.LayerReferenceComparer();
        /// <summary>
        /// Captured once at construction; FocusMap and Title are read through it at call time, so
        /// the current map is used rather than the one active when the tool was created.
        /// </summary>
        private readonly IXtDocument xtDocument;
        private ViewType viewType = ViewType.Page;
        private string reportTitle;
        private string author;
        /// <summary>
        /// Units.unknownUnits here means "not set"; the property getter then answers with the map
        /// units instead.
        /// </summary>
        private Units sourceUnitsForUnknownCS;
        private IXtSpatialReference spatialReference;
        private string templatesDir;
        private bool showJoinedFields;
        private bool showGeometryInfo;
        private Units outputUnits;
        private DrawingOption drawingOption;
        private bool markSelected;
        private Template.ClipType clipType;
        private bool openAfterExport;

        public FeatureReportTool()
            : base(Loc.GetString("kFeatureReport_FeatureReportTool.t.FeatureReport"))
        {
            xtDocument = XtAoFactory.Instance.GetXtDocument();
        }

        /// <summary>
        /// Returns full paths of .xit files, with defaults first. Example: culture "de",
        /// TemplatesDir holding a "de" subfolder with a.xit, useDefaults false gives only a.xit;
        /// with useDefaults true the files in AppDirectory\Editors\FeatureReport\de are put in
        /// front of it. A failure in either stage is logged, and that stage adds nothing.
        /// </summary>
        public List<string> GetReportTemplates(bool useDefaults = true)
        {
            var files = new List<string>();
            var uic = ConfigurationManager.CurrentUiCulture.TwoLetterISOLanguageName;
            try
            {
                var fromDir = TemplatesDir;
                if (!string.IsNullOrEmpty(fromDir) && Directory.Exists(fromDir))
                {
                    var langDir = Path.Combine(fromDir, uic);
                    // When the language subfolder exists it wins, even if it is empty; the
                    // top-level templates are then not read.
                    if (Directory.Exists(langDir))
                    {
                        files.AddRange(Directory.GetFiles(langDir, "*.xit"));
                    }
                    else
                    {
                        var fileList = Directory.GetFiles(fromDir, "*.xit");
                        files.AddRange(fileList);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Unable to get custom reporting templates");
            }
            try
            {
                // Even with useDefaults false, the installed templates are still loaded as a
                // fallback when no custom template was found.
                if (files.Count == 0 || useDefaults)
                {
                    const string path = @"Editors\FeatureReport\{0}";
                    // If the installed folder for the current culture does not exist, GetFiles
                    // throws and the error is logged by the catch below.
                    var fileList = Directory.GetFiles(Path.Combine(ConfigurationManager.AppDirectory, string.Format(path, uic)), "*.xit");
                    files.InsertRange(0, fileList);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Unable to get default reporting templates");
            }
            return files;
        }

        /// <summary>
        /// Returns null rather than an empty array when the layer source is null: a Custom request
        /// with no customSelection, or an IdentifyType this switch does not handle.
        /// </summary>
        public IXtLayer[] GetLayers(IdentifyType identifyType, IEnumerable<IXtLayer> customSelection = null)
        {
            var map = xtDocument.FocusMap;
            IEnumerable<IXtLayer> layers = null;
            switch (identifyType)
            {
                // Top and Visible are handled identically here, both taking the map's visible
                // layers.
                case IdentifyType.Top:
                    layers = map.GetVisibleLayers();
                    break;

                case IdentifyType.All:
                    layers = map.FlattenLayers();
                    break;

                case IdentifyType.Visible:
                    layers = map.GetVisibleLayers();
                    break;

                case IdentifyType.Selected:
                    var mapLayers = map.GetVisibleLayers();
                    var selectedLayers = xtDocument.FlattenSelectedLayers(true);
                    // Keeps the visible layers' map order; a selected layer that is not visible is
                    // dropped. Each Contains call scans the selected list with the comparer.
                    layers = mapLayers.Where(a => selectedLayers.Contains(a, LayerEqualityComparer));
                    break;

                case IdentifyType.Custom:
                    layers = customSelection;
                    break;
            }
            // ToArray materializes the filter, so later changes to the map do not alter the
            // returned array.
            return layers != null ? layers.Where((IXtLayer layer) => IsAppropriate(layer)).ToArray() : null;
        }

        /// <summary>
        /// A layer must pass the identify tool's test and also not be a map or coverage annotation
        /// layer.
        /// </summary>
        public bool IsAppropriate(IXtLayer layer)
        {
            return Core.Utilities.XtSingleton<XtIdentifyProTool>.Instance.IsAppropriate(layer)
                   && !(layer.OriginalObject is IAnnotationLayer)
                   && !(layer.OriginalObject is ICoverageAnnotationLayer);
        }

        /// <summary>
        /// For Feature clipping, only polygon-like shapes (2D or 2.5D dimension) are unioned;
        /// points, lines and features whose shape cannot be read are skipped, so an all-point
        /// selection yields null. View clipping returns the active view extent, and any other
        /// ClipType returns null.
        /// </summary>
        private static IGeometry GetClipBoundary(ClipType clipType, ReportFeature[] features, IMxDocument doc, ISpatialReference mapSr)
        {
            switch (clipType)
            {
                case ClipType.Feature:
                    var featureTemp = features.Select(x => x.Feature);
                    IGeometry boundary = null;
                    foreach (var geometry in featureTemp.Select(feature => GetGeometry(feature, mapSr)))
                    {
                        if (geometry == null)
                        {
                            continue;
                        }

                        var dimension = geometry.Dimension;
                        if (dimension != esriGeometryDimension.esriGeometry2Dimension && dimension != esriGeometryDimension.esriGeometry25Dimension)
                        {
                            continue;
                        }

                        // The first usable shape becomes the start of the boundary, and each later
                        // one replaces it with the result of its union with the boundary so far.
                        boundary = boundary == null ? geometry : ((ITopologicalOperator)boundary).Union(geometry);
                    }
                    return boundary;

                case ClipType.View:
                    return doc.ActiveView.Extent;
            }
            return null;
        }

        /// <summary>
        /// Pads the combined extent on every side. Example: width 200 and height 100 give a pad of
        /// 10 in x and 5 in y. If either side is zero, as for a single point or a horizontal line,
        /// both directions get a fixed pad instead: 0.01 in a projected system, 1 otherwise.
        /// </summary>
        private static IEnvelope GetEnvelope(ReportFeature[] features, ISpatialReference sr)
        {
            var envelope = GetEnvelope(features?.Select(x => x.Feature), sr);
            if (GeometryUtils.IsNullOrEmpty(envelope))
            {
                return null;
            }

            // The fixed pad is chosen from the envelope's own spatial reference, which GetGeometry
            // has already projected to sr.
            var fraction = envelope.SpatialReference is IProjectedCoordinateSystem ? 0.01 : 1;
            double xF = fraction, yF = fraction;
            var width = envelope.Width;
            var height = envelope.Height;
            if (width != 0 && height != 0)
            {
                xF = width / 20;
                yF = height / 20;
            }
            envelope.QueryCoords(out var xMin, out var yMin, out var xMax, out var yMax);
            envelope.PutCoords(xMin - xF, yMin - yF, xMax + xF, yMax + yF);
            return envelope;
        }

        /// <summary>
        /// Unions the envelopes of all readable shapes; returns null for a null sequence or when no
        /// shape has an envelope.
        /// </summary>
        private static IEnvelope GetEnvelope(IEnumerable<IFeature> features, ISpatialReference sr)
        {
            if (features == null)
            {
                return null;
            }

            IEnvelope envelope = null;
            foreach (var feature in features)
            {
                var geometry = GetGeometry(feature, sr);
                if (geometry == null)
                {
                    continue;
                }

                var geomEnvelope = geometry.Envelope;
                if (geomEnvelope == null)
                {
                    continue;
                }

                if (envelope == null)
                {
                    // The first envelope becomes the accumulator, and each later one is merged
                    // into it by Union.
                    envelope = geomEnvelope;
                    continue;
                }

                envelope.Union(geomEnvelope);
            }
            return envelope;
        }

        /// <summary>
        /// Features are ordered by descending index in the map's layer list, so features from
        /// layers lower in that list are drawn first and those from the first layer end up on top.
        /// A feature whose layer is not in the list gets index -1 and is drawn last.
        /// </summary>
        private static void PaintSelection(IDisplay display, IMap focusMap, ReportFeature[] features, FeatureDrawStyle drawStyle)
        {
            // Shapes are projected to the display's spatial reference so they line up with what
            // the display is drawing.
            var sr = display.DisplayTransformation.SpatialReference;
            var layers = focusMap.GetLayers(null, true, null).ToList();
            foreach (var f in features.OrderByDescending(x => layers.IndexOf(x.FeatureLayer)))
            {
                var feature = f.Feature;
                // Rows that do not implement IFeatureDraw cannot be drawn this way and are
                // silently skipped.
                if (feature is not IFeatureDraw featureDraw)
                {
                    continue;
                }

                var layer = f.FeatureLayer;
                var geometry = GetGeometry(feature, sr);
                if (geometry == null)
                {
                    continue;
                }

                ISymbol symbol = null;
                switch (drawStyle)
                {
                    case FeatureDrawStyle.Selection:
                        // Selection style ignores the layer renderer and uses one fixed colour
                        // from the colour factory for every feature.
                        symbol = GetSymbol(geometry.GeometryType, ColorFactory.Instance.CreateRGBColor(0, 0xff, 0xff, 0xff));
                        break;

                    case FeatureDrawStyle.Symbol:
                        // If the layer is not a geo feature layer, symbol stays null and the black
                        // fallback below applies.
                        if (layer is IGeoFeatureLayer glayer)
                        {
                            try
                            {
                                symbol = glayer.Renderer.get_SymbolByFeature(feature);
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex, $"Unable to get symbol for '{f.Name}'");
                                // A renderer failure falls back to the red, heavier symbol set
                                // rather than the black outline used when no symbol is found.
                                symbol = GetSymbol(geometry.GeometryType);
                            }
                        }
                        break;
                }
                if (symbol == null)
                {
                    // Also reached for any draw style not matched above.
                    symbol = GetSymbol(geometry.GeometryType, ColorFactory.Instance.BlackRGB);
                }
                // The vertices draw style is passed with the chosen symbol and the projected shape
                // rather than the stored one.
                featureDraw.Draw(esriDrawPhase.esriDPGeography, display, symbol, false, geometry, esriDrawStyle.esriDSVertices);
            }
        }

        /// <summary>
        /// Red symbols, heavier than the two-argument overload: 3-wide lines and solidly filled
        /// polygons. Geometry types other than points, multipoints, lines, polygons and
        /// multipatches give null.
        /// </summary>
        private static ISymbol GetSymbol(esriGeometryType geomType)
        {
            ISymbol symbol;
            var rgb = ColorFactory.Instance.RedRGB;
            switch (geomType)
            {
                case esriGeometryType.esriGeometryPoint:
                case esriGeometryType.esriGeometryMultipoint:
                    symbol = new SimpleMarkerSymbolClass { Size = 8, Color = rgb };
                    break;

                case esriGeometryType.esriGeometryPolyline:
                    symbol = new SimpleLineSymbolClass { Width = 3, Color = rgb };
                    break;

                case esriGeometryType.esriGeometryPolygon:
                case esriGeometryType.esriGeometryMultiPatch:
                    symbol = new SimpleFillSymbolClass
                    {
                        Style = esriSimpleFillStyle.esriSFSSolid,
                        Color = rgb,
                        Outline = new SimpleLineSymbolClass { Width = 0, Color = rgb },
                    };
                    break;

                default:
                    symbol = null;
                    break;
            }
            return symbol;
        }

        /// <summary>
        /// Uses the given colour with thin 1-wide lines; polygons get an empty fill so only their
        /// outline shows. Unlisted geometry types give null.
        /// </summary>
        private static ISymbol GetSymbol(esriGeometryType geomType, IColor rgb)
        {
            ISymbol symbol = null;
            switch (geomType)
            {
                case esriGeometryType.esriGeometryPoint:
                case esriGeometryType.esriGeometryMultipoint:
                    symbol = new SimpleMarkerSymbolClass { Size = 8, Color = rgb };
                    break;

                case esriGeometryType.esriGeometryPolyline:
                    symbol = new SimpleLineSymbolClass { Width = 1, Color = rgb };
                    break;

                case esriGeometryType.esriGeometryPolygon:
                case esriGeometryType.esriGeometryMultiPatch:
                    symbol = new SimpleFillSymbolClass
                    {
                        Style = esriSimpleFillStyle.esriSFSSolid,
                        Color = ColorFactory.Instance.NoColor,
                        Outline = new SimpleLineSymbolClass { Width = 1, Color = rgb },
                    };
                    break;
            }
            return symbol;
        }

        /// <summary>
        /// Draws each map layer from the last index to the first, so layer 0 is drawn last and
        /// appears on top.
        /// </summary>
        private static void GeRender(IDisplay display, IMap map, ReportFeature[] features)
        {
            var curScale = 0D;
            try
            {
                // If the map has no extent, reading MapScale throws and curScale stays 0, which
                // turns off scale filtering in IsInScale.
                curScale = map.MapScale;
            }
            catch
            {
                // if no map extent
            }
            for (var i = map.LayerCount - 1; i >= 0; i--)
            {
                var layer = map.Layer[i];
                SafelyRenderLayer(display, layer, curScale);
            }
        }

        /// <summary>
        /// On .NET Framework this attribute lets the catch below also handle corrupted-state
        /// exceptions from native drawing code, so a single broken layer is logged rather than
        /// ending the process.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private static void SafelyRenderLayer(IDisplay display, ILayer layer, double curScale)
        {
            if (!IsInScale(layer, curScale))
            {
                return;
            }

            try
            {
                layer.Draw(esriDrawPhase.esriDPGeography, display, null);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Unable to draw " + layer.Name);
            }
        }

        /// <summary>
        /// Zero limits mean "no limit". Example with MinimumScale 50000 and MaximumScale 1000:
        /// scale 100000 is hidden (beyond the minimum), scale 500 is hidden (below the maximum) and
        /// scale 10000 is drawn. A scale of 0 draws any visible layer.
        /// </summary>
        private static bool IsInScale(ILayer layer, double curScale)
        {
            if (!layer.Visible)
            {
                return false;
            }

            var scale = curScale;
            if (scale == 0)
            {
                return true;
            }

            if (layer.MinimumScale > 0 && (layer.MinimumScale < scale))
            {
                return false; // 'Layer not visible because out of minimum scale range
            }

            return !(layer.MaximumScale > 0) || !(scale < layer.MaximumScale); // 'Layer not visible because out of maximum scale range
        }

        /// <summary>
        /// ShapeCopy gives a copy, so projecting it leaves the stored feature untouched. A null or
        /// unknown sr skips projection, and a shape that cannot be read is logged and yields null,
        /// which callers skip.
        /// </summary>
        private static IGeometry GetGeometry(IFeature feature, ISpatialReference sr = null)
        {
            try
            {
                var geom = feature.ShapeCopy;
                if (sr != null && !global::SoldeVik.Utils.AL.SpatialReference.IsNullOrUnknown(sr))
                {
                    geom.Project(sr);
                }
                return geom;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Loc.GetString("kFeatureReport_FeatureReportTool.x.UnableToAssessInvalidFeatureShapeProbablyUnloa"));
            }
            return null;
        }

        #region Properties
        public ViewType ViewType
        {
            get => viewType;
            set => viewType = value;
        }

        /// <summary>
        /// An explicit title wins. Otherwise the map name is used, unless it is null, equals the
        /// localized default layers name or starts with the localized default map name prefix; then
        /// the document title without its extension is used, e.g. "C:\maps\Roads.mxd" gives
        /// "Roads".
        /// </summary>
        public string ReportTitle
        {
            get
            {
                if (reportTitle != null)
                {
                    return reportTitle;
                }

                var focusMap = xtDocument.FocusMap.Name;
                if (focusMap == null
                    || focusMap == Loc.GetString("kFeatureReport_FeatureReportTool.t.Layers")
                    || focusMap.StartsWith(Loc.GetString("kFeatureReport_FeatureReportTool.t.DefaultMapNamePrefix")))
                {
                    focusMap = Path.GetFileNameWithoutExtension(xtDocument.Title);
                }
                return focusMap;
            }
            set => reportTitle = value;
        }

        public Units SourceUnitsForUnknownCS
        {
            // unknownUnits is treated as unset, so the map units are returned until a real unit is
            // assigned.
            get
            {
                if (sourceUnitsForUnknownCS == Units.unknownUnits)
                {
                    return xtDocument.FocusMap.MapUnits;
                }
                return sourceUnitsForUnknownCS;
            }
            set => sourceUnitsForUnknownCS = value;
        }

        public IXtSpatialReference SpatialReference
        {
            get => spatialReference;
            set => spatialReference = value;
        }

        /// <summary>
        /// Read by GetReportTemplates; a null, empty or missing directory leaves only the installed
        /// default templates.
        /// </summary>
        [Customization.XtCustomizableProperty(null)]
        public string TemplatesDir
        {
            get => templatesDir;
            set => templatesDir = value;
        }

        [Customization.XtCustomizableProperty(null)]
        public string Author
        {
            get => author;
            set => author = value;
        }

        [Customization.XtCustomizableProperty(true)]
        public bool ShowJoinedFields
        {
            get => showJoinedFields;
            set => showJoinedFields = value;
        }

        [Customization.XtCustomizableProperty(true)]
        public bool ShowGeometryInfo
        {
            get => showGeometryInfo;
            set => showGeometryInfo = value;
        }

        [Customization.XtCustomizableProperty(Units.Meters)]
        public Units OutputUnits
        {
            get => outputUnits;
            set => outputUnits = value;
        }

        [Customization.XtCustomizableProperty(DrawingOption.FeatureSymbol)]
        public DrawingOption DrawingOption
        {
            get => drawingOption;
            set => drawingOption = value;
        }

        [Customization.XtCustomizableProperty(null)]
        public bool MarkSelected
        {
            get => markSelected;
            set => markSelected = value;
        }

        [Customization.XtCustomizableProperty(Template.ClipType.Feature)]
        public ClipType ClipType
        {
            get => clipType;
            set => clipType = value;
        }

        [Customization.XtCustomizableProperty(true)]
        public bool OpenAfterExport
        {
            get => openAfterExport;
            set => openAfterExport = value;
        }
        #endregion
    }
}
