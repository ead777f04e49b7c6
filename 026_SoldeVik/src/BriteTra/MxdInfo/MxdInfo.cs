/*
 * Takes a snapshot of an ArcGIS map (MapT) and builds a tree of report entries (RasterizingT) that
 * name layers flagged for rasterizing, with the reasons why. MapT copies the map's scalar
 * properties, wraps each layer in a LayerT that is initialised against the map, and stores the
 * spatial reference and full extent through ArcGisExtensions.CloneObject. RasterizingT.AddMap
 * walks the top-level layers and recurses into group layers. Symbol checks are dispatched by COM
 * class id through a static table to picture or multi-layer handlers. Reasons are Resource strings
 * joined by newlines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxdaVan;
using BriteTra.Resources;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.GeoAnalyst;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.esriSystem;

namespace BriteTra.MxdInfo
{
    /// <summary>
    /// This class represents Map properties
    /// </summary>
    public sealed class MapT
    {
        /// <summary>
        /// The explicit casts to IBasicMap2 and IActiveView throw InvalidCastException if the map
        /// object does not implement those interfaces, so the constructor expects a map that
        /// implements both.
        /// </summary>
        public MapT(ESRI.ArcGIS.Carto.IMap map)
        {
            Name = map.Name;
            Description = map.Description;
            MapUnits = map.MapUnits;
            ReferenceScale = map.ReferenceScale;
            DistanceUnits = map.DistanceUnits;
            Credits = ((ESRI.ArcGIS.Carto.IBasicMap2)map).CopyrightText;
            // Rotation comes from the screen display's transformation, not from a property of the
            // map itself.
            Rotation = ((ESRI.ArcGIS.Carto.IActiveView)map).ScreenDisplay.DisplayTransformation.Rotation;
            var layCount = map.LayerCount;
            Layers = new List<LayerT>();
            for (var i = 0; i < layCount; i++)
            {
                // Each LayerT receives the owning map as well as its layer, and Init runs before
                // the layer is added, so Layers keeps the map's layer index order.
                var ll = new LayerT(map.Layer[i], map);
                ll.Init();
                Layers.Add(ll);
            }
            // Both objects are stored through ArcGisExtensions.CloneObject rather than as direct
            // references taken from the map.
            SpatialReference = ArcGisExtensions.CloneObject(map.SpatialReference);
            FullExtent = ArcGisExtensions.CloneObject(((ESRI.ArcGIS.Carto.IActiveView)map).FullExtent);
        }

        /// <summary>
        /// Map Name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Map Description
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Metadata CopyrightText
        /// </summary>
        public string Credits { get; private set; }

        /// <summary>
        /// Map Units
        /// </summary>
        public ESRI.ArcGIS.esriSystem.esriUnits MapUnits { get; private set; }

        /// <summary>
        /// Distance Units
        /// </summary>
        public ESRI.ArcGIS.esriSystem.esriUnits DistanceUnits { get; private set; }

        /// <summary>
        /// Map reference scale
        /// </summary>
        public double ReferenceScale { get; private set; }
        
        /// <summary>
        /// Map rotation in degrees
        /// </summary>
        public double Rotation { get; private set; }

        /// <summary>
        /// Map's layers
        /// </summary>
        public List<LayerT> Layers { get; private set; }

        /// <summary>
        /// Map spatial reference
        /// </summary>
        public ESRI.ArcGIS.Geometry.ISpatialReference SpatialReference { get; private set; }

        /// <summary>
        /// Map full extent
        /// </summary>
        public ESRI.ArcGIS.Geometry.IEnvelope FullExtent { get; private set; }
    }

    /// <summary>
    /// One node in a report tree: DocProperty holds a layer name and the reason text, and Children
    /// holds entries for sublayers or for the layers of a map.
    /// </summary>
    public sealed class RasterizingT
    {
        /// <summary>
        /// Pictures whose Type differs from this value are treated as rasterizing in
        /// IsPictureRasterizing.
        /// </summary>
        private const short PictureTypeEnhancedMetafile = 4;

        /// <summary>
        /// Children starts empty so that AddMap can append to it; the composite path replaces it
        /// through an object initializer.
        /// </summary>
        public RasterizingT()
        {
            Children = new List<RasterizingT>();
        }

        public DocumentProperty DocProperty { get; private set; }

        public List<RasterizingT> Children { get; private set; }

        /// <summary>
        /// DocProperty can only be set inside this class, so a node made by the public constructor
        /// stays empty; AddMap only appends children and never sets DocProperty on the node it is
        /// called on.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return DocProperty == null || string.IsNullOrEmpty(DocProperty.PropertyValueText);
            }
        }

        /// <summary>
        /// Each layer goes to the first branch it matches: raster, then feature, then composite;
        /// any other kind of layer is skipped. Every call appends to Children, so calling it twice
        /// lists the same layers twice.
        /// </summary>
        public void AddMap(ESRI.ArcGIS.Carto.IMap map)
        {
            DocumentProperty docProperty = null;
            for (var i = 0; i < map.LayerCount; ++i)
            {
                var layer = map.Layer[i];
                var rasterLayer = layer as ESRI.ArcGIS.Carto.IRasterLayer;

                bool requireRasterLayerProcessing = rasterLayer != null;
                if (requireRasterLayerProcessing)
                {
                    // A raster layer is always listed, with the fixed raster-layer text as its
                    // value.
                    docProperty = new DocumentProperty(null) { PropertyName = layer.Name, PropertyValue = Resource.MxdInfoRasterLayer };
                    Children.Add(new RasterizingT { DocProperty = docProperty });
                    continue;
                }

                // The three checks are independent and each appends its text plus a newline. For
                // example, a layer with transparency 30 and a transparency field gives two lines
                // and a trailing newline.
                if (layer is ESRI.ArcGIS.Carto.IFeatureLayer)
                {
                    var featureLayer = layer as ESRI.ArcGIS.Carto.IFeatureLayer;
                    var reason = string.Empty;
                    if (HasLayerTransparency(featureLayer as ESRI.ArcGIS.Carto.ILayerEffects))
                        reason += Resource.MxdInfoLayerTransparency + Environment.NewLine;
                    if (IsRasterizing(featureLayer as ESRI.ArcGIS.Carto.ILegendInfo))
                        reason += Resource.MxdInfoRasterSymbol + Environment.NewLine;
                    if (IsRasterizing(featureLayer as ESRI.ArcGIS.Carto.IGeoFeatureLayer))
                        reason += Resource.MxdInfoFieldTransparency + Environment.NewLine;

                    // A feature layer that triggers no check produces no entry.
                    if (string.IsNullOrEmpty(reason))
                        continue;

                    Children.Add(new RasterizingT
                    {
                        DocProperty = new DocumentProperty(null)
                        {
                            PropertyName = featureLayer.Name,
                            PropertyValue = reason
                        }
                    });
                    continue;
                }

                // A layer that is both a feature layer and a composite layer has already been
                // handled by the feature branch above.
                if (!(layer is ESRI.ArcGIS.Carto.ICompositeLayer))
                    continue;

                // The recursive check returns an empty node when nothing inside the group triggers
                // a reason.
                var compositeRasterizing = IsRasterizing(layer as ESRI.ArcGIS.Carto.ICompositeLayer);
                
                var needToAdd = !compositeRasterizing.IsEmpty;
                if (!needToAdd)
                    continue;

                Children.Add(compositeRasterizing);
            }
        }

        /// <summary>
        /// The layer count is found by testing the fill, marker and line multi-layer interfaces in
        /// that order; any other object gets 0 and returns false. Each symbol layer goes back
        /// through IsRasterizing(ISymbol), so nested multi-layer symbols recurse, and the loop
        /// stops at the first hit.
        /// </summary>
        private static bool IsMultiSymbolRasterizing(object a)
        {
            var symbol = a as ISymbol;
            if (symbol == null)
                return false;

            var markerS = a as IMultiLayerMarkerSymbol;
            var layerCount = a is IMultiLayerFillSymbol ? ((IMultiLayerFillSymbol)a).LayerCount : markerS != null ? markerS.LayerCount : a is IMultiLayerLineSymbol ? ((IMultiLayerLineSymbol)a).LayerCount : 0;
            for (var index = 0; index < layerCount; index++)
            {
                symbol = a is IMultiLayerFillSymbol ? ((IMultiLayerFillSymbol)a).Layer[index] as ISymbol : markerS != null ? markerS.Layer[index] as ISymbol : a is IMultiLayerLineSymbol ? ((IMultiLayerLineSymbol)a).Layer[index] as ISymbol : null;
                if (symbol == null || !IsRasterizing(symbol))
                    continue;

                return true;
            }
            return false;
        }

        /// <summary>
        /// The picture is taken from the line, marker or fill picture interface; a null picture
        /// gives false.
        /// </summary>
        private static bool IsPictureRasterizing(object o)
        {
            var s = o as IPictureMarkerSymbol;
            var p = o is IPictureLineSymbol ? ((IPictureLineSymbol)o).Picture : s != null ? s.Picture : o is IPictureFillSymbol ? ((IPictureFillSymbol)o).Picture : null;
            return p != null && p.Type != PictureTypeEnhancedMetafile;
        }

        /// <summary>
        /// Keyed by the CLSID of the symbol's coclass. Symbol classes that are not in this table,
        /// such as simple symbols, are treated as not rasterizing.
        /// </summary>
        private static readonly Dictionary<Guid, Func<object, bool>> _func = new Dictionary<Guid, Func<object, bool>>
        {
            {typeof (PictureMarkerSymbolClass).GUID, IsPictureRasterizing},
            {typeof (PictureFillSymbolClass).GUID, IsPictureRasterizing},
            {typeof (PictureLineSymbolClass).GUID, IsPictureRasterizing},
            {typeof (MultiLayerMarkerSymbolClass).GUID, IsMultiSymbolRasterizing},
            {typeof (MultiLayerLineSymbolClass).GUID, IsMultiSymbolRasterizing},
            {typeof (MultiLayerFillSymbolClass).GUID, IsMultiSymbolRasterizing}
        };

        internal static bool HasLayerTransparency(ESRI.ArcGIS.Carto.ILayerEffects a)
        {
            // A null layer or a transparency of 0 gives false; any positive value counts.
            return a != null && a.Transparency > 0;
        }

        private static bool IsRasterizing(ESRI.ArcGIS.Carto.IGeoFeatureLayer a)
        {
            var layer = a;
            if (layer == null)
                return false;

            // The check is true only when the renderer implements ITransparencyRenderer and names
            // a transparency field.
            var transparencyRenderer = a.Renderer as ESRI.ArcGIS.Carto.ITransparencyRenderer;
            return transparencyRenderer != null && !string.IsNullOrEmpty(transparencyRenderer.TransparencyField);
        }

        private static bool IsRasterizing(ISymbol a)
        {
            // The class id comes from IPersist.GetClassID; a symbol that does not implement
            // IPersist is treated as not rasterizing.
            ESRI.ArcGIS.esriSystem.IPersist persist = a as ESRI.ArcGIS.esriSystem.IPersist;
            if (persist == null)
                return false;

            Guid classId;
            persist.GetClassID(out classId);

            Func<object, bool> value;
            return _func.TryGetValue(classId, out value) && value(a);
        }

        private static bool IsRasterizing(ESRI.ArcGIS.Carto.ILegendInfo a)
        {
            var legendInfo = a;
            if (legendInfo == null)
                return false;

            int legendGroupCount;
            // A layer whose legend throws NotImplementedException is treated as having no
            // rasterizing symbols.
            try { legendGroupCount = a.LegendGroupCount; }
            catch (NotImplementedException) { return false; }

            for (var i = 0; i < legendGroupCount; ++i)
            {
                var legendGroup = a.LegendGroup[i];
                if (legendGroup == null) 
                    continue;

                // Null groups and classes are skipped, and the first rasterizing class symbol ends
                // the search.
                for (int j = 0, count = legendGroup.ClassCount; j < count; ++j)
                {
                    var legendClass = legendGroup.Class[j];
                    if (legendClass == null || !IsRasterizing(legendClass.Symbol))
                        continue;

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// reason is used as an ordered set of keys with empty values, so a repeated cause, such as
        /// two raster sublayers, appears once. Children are only added alongside a reason key, so
        /// returning the empty node never drops any children.
        /// </summary>
        private static RasterizingT IsRasterizing(ESRI.ArcGIS.Carto.ICompositeLayer a)
        {
            var rasterizing = new RasterizingT();
            var children = new List<RasterizingT>();
            var reason = new Dictionary<string, string>();            

            // Check current layer transparency
            if (HasLayerTransparency(a as ESRI.ArcGIS.Carto.ILayerEffects))
                reason[Resource.MxdInfoLayerTransparency] = "";
            
            // Check sublayers
            for (int i = 0, count = a.Count; i < count; i++)
            {
                // Per-layer reasons use the plain texts, while the group's own reason gets the
                // sublayer variants of the same causes.
                var currentLayerReason = new Dictionary<string, string>();
                var layer = a.Layer[i];
                
                // Process raster layer
                if (layer is ESRI.ArcGIS.Carto.IRasterLayer)
                {
                    children.Add(new RasterizingT { DocProperty = new DocumentProperty(null) { PropertyName = layer.Name, PropertyValue = Resource.MxdInfoRasterLayer } });
                    // A raster sublayer gives both a child entry and a group-level reason.
                    reason[Resource.MxdInfoRasterSublayer] = "";
                    continue;
                }

                // Process feature layer
                if (layer is IFeatureLayer)
                {
                    if (HasLayerTransparency(layer as ESRI.ArcGIS.Carto.ILayerEffects))
                    {
                        reason[Resource.MxdInfoSublayerTransparency] = "";
                        currentLayerReason[Resource.MxdInfoLayerTransparency] = "";
                    }

                    if (IsRasterizing(layer as ESRI.ArcGIS.Carto.ILegendInfo))
                    {
                        reason[Resource.MxdInfoSublayerRasterSymbol] = "";
                        currentLayerReason[Resource.MxdInfoRasterSymbol] = "";
                    }

                    if (IsRasterizing(layer as ESRI.ArcGIS.Carto.IGeoFeatureLayer))
                    {
                        reason[Resource.MxdInfoSublayerFieldTransparency] = "";
                        currentLayerReason[Resource.MxdInfoFieldTransparency] = "";
                    }

                    if (currentLayerReason.Count > 0)
                        children.Add(new RasterizingT { DocProperty = new DocumentProperty(null) { PropertyName = ((ESRI.ArcGIS.Carto.IFeatureLayer)layer).Name, PropertyValue = currentLayerReason.Keys.First() } });
                    continue;
                }

                // Process composite layer
                if (layer is ESRI.ArcGIS.Carto.ICompositeLayer)
                {
                    // Nested groups recurse; an empty result adds neither a child nor a reason.
                    var r = IsRasterizing((ESRI.ArcGIS.Carto.ICompositeLayer)layer);
                    if (r.IsEmpty)
                        continue;
                    reason[Resource.MxdInfoRasterizingGroupSublayer] = "";
                    children.Add(r);
                }
            }

            // Pass only true reason
            if (reason.Count <= 0)
                return rasterizing;

            // The group name is read through ILayer, since ICompositeLayer does not expose it.
            var dp = new DocumentProperty(null) { PropertyName = ((ESRI.ArcGIS.Carto.ILayer)a).Name };

            // Keys are joined with newlines and no trailing one. For example, keys A then B give
            // "A" then "A\nB".
            dp.PropertyValue = reason.Select(x => x.Key).Aggregate("", (reason_, next) => !string.IsNullOrEmpty(reason_) ? reason_ + Environment.NewLine + next : next);
            var dpRoot = dp;
            // The collected children list replaces the empty list created by the constructor.
            rasterizing = new RasterizingT { DocProperty = dpRoot, Children = children };

            return rasterizing;
        }
    }
}
