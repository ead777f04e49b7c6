/*
 * Supplies the extent of one chosen feature layer, taken either from all its features or from only
 * the selected ones. SetCurrentLayer finds or creates a per-layer cache, records the selection
 * mode and raises Changed with a combo box item built for that layer. Until SetCurrentLayer has
 * been called, the item is not Valid, and the extent, coordinate system and item list would
 * dereference a null cache. Each cache computes its two extents lazily on first request and keeps
 * them for later calls.
 */
using System;
using ComboxItem = SoldeVik.IxdaVan.UI.WinFormsControls.SmartComboBox.ComboBoxItem<SoldeVik.Common.UI.ExtentSources.Base.ExtentData>;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.UI.ExtentSources.Base;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.UI;
using IxdaVan;

namespace SoldeVik.Common.UI.ExtentSources
{
    public class InputFeaturesExtentItem : ExtentSourceItem
    {
        private bool m_onlyUseSelectedFeatures;
        private LayerExtentCache m_currentDataInfo;
        /// <summary>
        /// A cache is added for each new layer passed to SetCurrentLayer and none are removed, so
        /// returning to a layer reuses the extents computed earlier.
        /// </summary>
        private List<LayerExtentCache> m_sources = new List<LayerExtentCache>();
        public event EventHandler Changed;

        #region Private Support Classes

        private class LayerExtentCache
        {
            /// <summary>
            /// These flags separate "not computed yet" from "computed as null", so a layer with no
            /// usable shapes is scanned only once per mode.
            /// </summary>
            private bool m_bExtentLoaded, m_bSelectedExtentLoaded;
            private IEnvelope m_extent, m_selectedExtent;
            public LayerExtentCache(IFeatureLayer fl)
            {
                Layer = fl;
            }

            internal IFeatureLayer Layer { get; private set; }

            #region Private Members

            internal IEnvelope AllExtent
            {
                get
                {
                    if (!m_bExtentLoaded)
                    {
                        m_extent = GetExtentInternal(false);
                        m_bExtentLoaded = true;
                    }
                    return m_extent;
                }
            }

            internal IEnvelope SelectedExtent
            {
                get
                {
                    if (!m_bSelectedExtentLoaded)
                    {
                        m_selectedExtent = GetExtentInternal(true);
                        m_bSelectedExtentLoaded = true;
                    }

                    return m_selectedExtent;
                }
            }

            /// <summary>
            /// Features with null or empty shapes are skipped, and the envelopes of the rest are
            /// unioned into the first one found. For example, shapes bounded by (0,0)-(1,1) and
            /// (5,5)-(6,6) give (0,0)-(6,6). The result is null when no feature qualifies.
            /// </summary>
            private IEnvelope GetExtentInternal(bool selectedOnly)
            {
                var features = LayerUtils.GetFeatures(Layer, null, selectedOnly, false);

                IEnvelope env = null;
                foreach (var feature in features)
                {
                    IGeometry shape = feature.Shape;

                    if (GeometryUtils.IsNullOrEmpty(shape))
                    {
                        continue;
                    }

                    var envelope = shape.Envelope;

                    if (env == null)
                    {
                        env = envelope;
                    }
                    else
                    {
                        env.Union(envelope);
                    }
                }
                return env;
            }

            #endregion
        }

        #endregion

        #region Overrides

        public override bool Valid => m_currentDataInfo != null;

        public override SymbolStyle SourceType => SymbolStyle.InputFeatures;

        protected override IEnvelope GetExtent()
        {
            // Because the result is cached per layer, edits or selection changes made after the
            // first request do not alter the envelope returned here.
            return m_onlyUseSelectedFeatures ? m_currentDataInfo.SelectedExtent : m_currentDataInfo.AllExtent;
        }

        public override bool CanUserChangeExtent => false;

        /// <summary>
        /// The current layer must also implement IGeoDataset for this cast to succeed.
        /// </summary>
        public override ISpatialReference CoordinateSystem => ((IGeoDataset)m_currentDataInfo.Layer).SpatialReference;

        public override bool CanUserSelectSpatialReference => false;

        public override string ToString() => Resources.LocalizedString33;

        protected override bool IsInternalExtentDataCached => false;

        protected override List<ComboxItem> CollectExtentItems()
        {
            return new List<ComboxItem> {CreateComboBoxItem(m_currentDataInfo.Layer)};
        }

        #endregion

        public void SetCurrentLayer(IFeatureLayer layer, bool useSelection)
        {
            // The lookup uses reference equality on the layer object, so a different wrapper for
            // the same data gets its own cache.
            LayerExtentCache di = m_sources.FirstOrDefault(x => x.Layer == layer);
            if (di == null)
            {
                di = new LayerExtentCache(layer);
                m_sources.Add(di);
            }

            // The selection mode is stored on the item, not on the cache, so it applies to
            // whichever layer is current.
            m_onlyUseSelectedFeatures = useSelection;

            m_currentDataInfo = di;

            OnChanged(layer);
        }

        protected virtual void OnChanged(IFeatureLayer layer)
        {
            // The sender is a new combo box item rather than this object. Its ExtentData holds the
            // Extent value read at the moment the event is raised.
            Changed?.Invoke(CreateComboBoxItem(layer), EventArgs.Empty);
        }

        private ComboxItem CreateComboBoxItem(ILayer layer)
        {
            // The layer's name becomes the display text, shown with the layer's small image.
            return new ComboxItem(new ExtentData {Layer = layer, Extent = Extent}, layer.Name, ImageUtils.GetSmallImage(layer));
        }
    }
}
