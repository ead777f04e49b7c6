using System.Collections.Generic;
using System.Linq;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

using SoldeVik.Common.UI.ExtentSources.Base;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;


namespace SoldeVik.Common.UI.ExtentSources
{
    /// <summary>
    /// Extent source for selected graphic elements in the basic graphics layer and in the layers it
    /// holds when it is a composite layer.
    /// </summary>
    public class SelectedGraphicsExtentItem : LayerExtentItem
    {
        #region Constructor

        public SelectedGraphicsExtentItem(IMap map) : base(map) { }

        #endregion

        #region LayerExtentItem Members

        public override SymbolStyle SourceType
        {
            get { return SymbolStyle.SelectedGraphics; }
        }

        /// <summary>
        /// Yields nothing when the map has no basic graphics layer.
        /// </summary>
        protected override IEnumerable<SmartComboBox.ComboBoxItem<ExtentData>> GetExtentItems(IMap map, System.Func<ILayer, bool> predicate, int level)
        {
            // Add the graphics layer to the list
            var graphicsLayer = map.BasicGraphicsLayer as ILayer;
            if (graphicsLayer == null)
                yield break;

            // Primary criterion on the basic graphics layer
            if (predicate(graphicsLayer))
            {
                // Create combobox item for current layer
                var item = CreateExtentItem(graphicsLayer);
                item.Level = level;
                yield return item;

                // Recurse level
                level++;
            }

            // Also look for any selected graphics in the group layers.
            var groupLayer = graphicsLayer as ICompositeLayer;
            if (groupLayer != null)
            {
                // Look for compatible layers that have graphics selected.
                var n = groupLayer.Count;
                for (int i = 0; i < n; i++)
                {
                    // Each child layer is tested with the same predicate as the basic graphics
                    // layer.
                    var layer = groupLayer.get_Layer(i);

                    // Selected graphics layer criterion
                    if (predicate(layer))
                    {
                        // Create combobox item for current layer
                        var item = CreateExtentItem(layer);
                        item.Level = level;
                        yield return item;
                    }
                }
            }
        }

        protected override bool IsLayerValid(ILayer layer)
        {
            // Layer cannot be null
            if (layer != null)
            {
                // Layer must be valid & visible
                if (LayerChecker.IsLayerValid(layer, true))
                {
                    // A layer qualifies only when at least one of its elements is selected.
                    return GetSelectedElements(layer).Any();
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null when no selected element has a non-empty geometry.
        /// </summary>
        protected override IEnvelope GetLayerExtent(ILayer layer)
        {
            // Consolidate extent across all selected elements.
            IEnvelope extent = null;
            foreach (var element in GetSelectedElements(layer))
            {
                // Get the current shape from the graphics element:
                var shape = element.Geometry;
                if (GeometryUtils.IsNullOrEmpty(shape) == false)
                {
                    // We have a valid shape; now harvest its extent.
                    if (extent == null) extent = shape.Envelope;
                    else extent.Union(shape.Envelope);
                }
            }

            // Convert envelope into spatial reference of the map,
            // thereby ensuring no projections will occur somewhen.
            if (GeometryUtils.IsNullOrEmpty(extent) == false)
            {
                // Graphics are reported in the map's spatial reference rather than a layer's.
                extent.Project(Map.SpatialReference);
                return extent;
            }

            // If we get here, not all is well
            return null;
        }

        /// <summary>
        /// Yields the selected elements of a layer that is both a graphics container and a
        /// selectable container, or an empty sequence otherwise.
        /// </summary>
        public IEnumerable<IElement> GetSelectedElements(ILayer graphicsLayer)
        {
            // Can graphics layer contain graphics?
            var container = graphicsLayer as IGraphicsContainer;

            // Can graphics layer contain selected graphics?
            var select = graphicsLayer as IGraphicsContainerSelect;

            // Both conditions must exist.
            if (container == null || select == null) 
                return Enumerable.Empty<IElement>();

            // Filter all graphic elements by selected state.
            return from element in LayerUtils.GetElements(container)
                   where @select.get_ElementSelected(element)
                   select element;
        }

        #endregion

        #region Object Overrides

        public override string ToString()
        {
            return Resources.LocalizedString36;
        }

        #endregion
    }
}
