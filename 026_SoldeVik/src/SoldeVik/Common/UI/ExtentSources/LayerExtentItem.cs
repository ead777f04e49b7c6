/*
 * Offers the layers of a map as extent choices for a combo box, and reports the chosen item's
 * envelope and spatial reference. CollectExtentItems walks each top-level layer, and a private
 * recursion descends into composite layers. It yields an item for each layer that passes the
 * predicate, tagged with its nesting depth. Kept layers have their extent computed twice: once in
 * IsLayerValid and again in CreateExtentItem.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.UI.ExtentSources.Base;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.UI.WinFormsControls.SmartComboBox;
using IxdaVan;

namespace SoldeVik.Common.UI.ExtentSources
{
    public class LayerExtentItem : ExtentSourceItem
    {
        public LayerExtentItem(IMap map) {
            Map = map;
        }

        protected IMap Map { get; private set; }

        protected override List<ComboBoxItem<ExtentData>> CollectExtentItems() {
            var result = new List<ComboBoxItem<ExtentData>>();
            // A null map gives an empty list rather than an exception.
            if (Map != null)
                result.AddRange(GetExtentItems(Map, IsLayerValid));
            return result;
        }

        protected virtual IEnumerable<ComboBoxItem<ExtentData>> GetExtentItems(IMap map, Func<ILayer, bool> predicate, int level = 0) {
            for (var i = 0; i < map.LayerCount; i++) {
                var layer = map.get_Layer(i);
                // Levels start at one: with the default level 0, a top-level group gets Level 1
                // and its children Level 2.
                foreach (var item in GetExtentItems(layer, predicate, level + 1)) {
                    yield return item;
                }
            }
        }

        protected override IEnvelope GetExtent() {
            return SelectedExtentItem.Value.Extent;
        }

        public override SymbolStyle SourceType {
            get { return SymbolStyle.Layer; }
        }

        public override ISpatialReference CoordinateSystem {
            get { return SelectedExtentItem.Value.SpatialReference; }
        }

        protected ComboBoxItem<ExtentData> CreateExtentItem(ILayer layer) {
            return new ComboBoxItem<ExtentData>(new ExtentData {Layer = layer, Extent = GetLayerExtent(layer)},
                layer.Name, ImageUtils.GetSmallImage(layer));
        }

        private IEnumerable<ComboBoxItem<ExtentData>> GetExtentItems(ILayer layer, Func<ILayer, bool> predicate, int level) {
            // A layer that fails the predicate is left out, but its children are still visited, so
            // a group without its own extent can still list its sublayers.
            if (predicate(layer)) {
                var extentItem = CreateExtentItem(layer);
                extentItem.Level = level;
                yield return extentItem;
            }
            var compositeLayer = layer as ICompositeLayer;
            if (compositeLayer == null) yield break;
            for (var i = 0; i < compositeLayer.Count; i++) {
                foreach (var item in GetExtentItems(compositeLayer.get_Layer(i), predicate, level + 1))
                    yield return item;
            }
        }

        protected virtual IEnvelope GetLayerExtent(ILayer layer) {
            // Layers that fail the checker get no extent.
            if (layer == null || !LayerChecker.IsLayerValid(layer, true)) return null;
            IEnvelope extent = null;
            var geoDataset = layer as IGeoDataset;
            // The dataset extent is tried first; a NotImplementedException is swallowed, while
            // other exceptions propagate.
            if (geoDataset != null)
                try {
                    extent = geoDataset.Extent;
                }
                catch (NotImplementedException) { }
            if (extent != null) return extent;
            // Used when the layer is not a geodataset or its extent came back null.
            try {
                extent = layer.AreaOfInterest;
            }
            catch (NotImplementedException) { }
            return extent;
        }

        protected virtual bool IsLayerValid(ILayer layer) {
            return layer != null && LayerChecker.IsLayerValid(layer, true) && !GeometryUtils.IsNullOrEmpty(GetLayerExtent(layer));
        }

        public override string ToString() {
            return Resources.LocalizedString34;
        }
    }
}
