/*
 * Represents a group layer whose contents are read and changed through its bridge. Each time
 * SubLayers is enumerated, every bridged child is wrapped anew by CreateXtLayer, which picks the
 * wrapper type from the child's layer type. Add and RemoveLayer cast the bridge to
 * GroupLayerAdapter, as the parameterless constructor supplies.
 */
using System.Collections.Generic;
using System.Linq;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core
{
    public class XtGroupLayer : XtBaseLayer, IXtLayerEffects, IXtGroupLayer, IXtLayer
    {
        #region Fields
        // holds a list of sub layers
        private List<IXtLayer> _subLayers;
        #endregion

        #region Ctor
        public XtGroupLayer() : base(new GroupLayerAdapter()) { }
        public XtGroupLayer(IXtLayerBridge layerBridge) : base(layerBridge) { }
        #endregion

        #region Methods
        /// <summary>
        /// The cast throws InvalidCastException when the bridge given to the constructor is not a
        /// GroupLayerAdapter.
        /// </summary>
        public void Add(IXtLayer layer)
        {
            ((GroupLayerAdapter)_layerBridge).AddLayer(layer);
        }

        public void RemoveLayer(IXtLayer layer)
        {
            ((GroupLayerAdapter)_layerBridge).RemoveLayer(layer);
        }
        #endregion

        #region Properties
        /// <summary>
        /// layer's Sub-layers
        /// </summary>
        public override IEnumerable<IXtLayer> SubLayers { get { return _layerBridge.SubLayers.Select(x => CreateXtLayer(x)); } }

        /// <summary>
        /// layer's transparency value
        /// </summary>
        public short Transparency
        {
            // A bridge without layer effects reports 0 here and ignores writes.
            get { return _layerBridge is IXtLayerEffects ? ((IXtLayerEffects)_layerBridge).Transparency : (short)0; }
            set { if (_layerBridge is IXtLayerEffects) ((IXtLayerEffects)_layerBridge).Transparency = value; }
        }
        #endregion
    }
}
