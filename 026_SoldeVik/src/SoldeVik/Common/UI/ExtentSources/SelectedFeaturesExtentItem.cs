using System.Collections.Generic;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using SoldeVik.Common.UI.ExtentSources.Base;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;


namespace SoldeVik.Common.UI.ExtentSources
{
    /// <summary>
    /// Extent source that lists visible feature layers with a non-empty display selection and
    /// reports the combined envelope of the selected features.
    /// </summary>
    public class SelectedFeaturesExtentItem : LayerExtentItem
    {
        #region Constructor

        public SelectedFeaturesExtentItem(IMap map) : base(map) { }

        #endregion

        #region LayerExtentItem Members

        public override SymbolStyle SourceType
        {
            get { return SymbolStyle.SelectedFeatures; }
        }

        /// <summary>
        /// The predicate argument is not consulted here; layers are filtered only by IsLayerValid,
        /// and every item gets the same level.
        /// </summary>
        protected override IEnumerable<SmartComboBox.ComboBoxItem<ExtentData>> GetExtentItems(IMap map, System.Func<ILayer, bool> predicate, int level)
        {
            // Look for compatible layers that have features selected.
            foreach (var layer in map.GetLayers(null, true, IsLayerValid))
            {
                // Create combobox item for current layer
                var item = CreateExtentItem(layer);
                item.Level = level;
                yield return item;
            }
        }

        protected override bool IsLayerValid(ILayer layer)
        {
            // Layer cannot be null.
            if (layer == null)
                return false;

            // Layer must be a feature layer & visible.
            if (!LayerChecker.IsLayerValid(layer, true))
                return false;

            // Convert layer to display table, if possible.
            var displayTable = layer as IDisplayTable;
            // Only display tables expose the display selection set that the extent is built from.
            if (displayTable == null)
                return false;

            // Layer must have a valid selection set.
            var selection = displayTable.DisplaySelectionSet;

            // A selection set with zero features would give no extent, so such layers are left out
            // of the list.
            return 
                selection != null &&

                // Selection set must contain at least one feature.
                (selection.Count > 0);
        }

        /// <summary>
        /// Returns null when the layer is not a display table, nothing is selected, or every
        /// selected shape is null or empty.
        /// </summary>
        protected override IEnvelope GetLayerExtent(ILayer layer)
        {
            // Get cursor on selection set
            ICursor cursor = null;
            var displayTable = layer as IDisplayTable;
            if (displayTable != null)
            {
                var selection = displayTable.DisplaySelectionSet;
                if (selection != null && selection.Count > 0)
                    selection.Search(new QueryFilterClass(), true, out cursor);
            }

            if (cursor != null)
            {
                try
                {
                    // Consolidate extent across all features in selection set.
                    IEnvelope extent = null;
                    IFeature feature;
                    // Rows that are not features end the loop, so the envelope covers only
                    // features read before the first such row.
                    while ((feature = cursor.NextRow() as IFeature) != null)
                    {
                        var shape = feature.Shape;
                        if (GeometryUtils.IsNullOrEmpty(shape) == false)
                        {
                            // We have a valid shape; now harvest its extent.
                            if (extent == null) extent = shape.Envelope;
                            else extent.Union(shape.Envelope);
                        }
                    }

                    // Convert envelope into spatial reference of layer,
                    // thereby ensuring no projections will occur somewhen.
                    if (GeometryUtils.IsNullOrEmpty(extent) == false)
                    {
                        // Remember, layer can be in a different spat ref than the data body
                        // leading to the need to transform the extent envelope.
                        extent.Project(((IGeoDataset)layer).SpatialReference);
                        // The envelope comes from the first shape and later ones are unioned into
                        // it, so it carries that shape's spatial reference until projected here.
                        return extent;
                    }
                }
                finally
                {
                    // Release pointer
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(cursor);
                    // Released in finally so the cursor is freed even when projection or a row
                    // read throws.
                    cursor = null;
                }
            }

            // If we get here, not all is well
            return null;
        }

        #endregion

        #region Object Overrides

        public override string ToString()
        {
            return Resources.LocalizedString35;
        }

        #endregion
    }
}
