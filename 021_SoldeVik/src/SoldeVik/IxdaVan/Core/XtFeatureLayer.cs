using System.Collections.Generic;
using System.Linq;
using SoldeVik.Utils.Configurator;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// represents a feature layer
    /// </summary>
    public class XtFeatureLayer : XtBaseLayer, IXtFeatureLayer, IXtLayerEffects, IXtLayer
    {
        #region Ctor
        public XtFeatureLayer() : base(new FeatureLayerAdapter()) { }
        public XtFeatureLayer(IXtLayerBridge layerBridge) : base(layerBridge) { }
        #endregion

        #region Properties
        /// <summary>
        /// feature's geometry type
        /// </summary>
        public XtGeometryType GeometryType { get { return _layerBridge.GeometryType; } }

        /// <summary>
        /// layer's Sub-layers
        /// </summary>
        public override IEnumerable<IXtLayer> SubLayers { get { return _layerBridge.SubLayers.Cast<IXtLayer>(); } }

        /// <summary>
        /// has selection
        /// </summary>
        public override bool HasSelection { get { return _layerBridge.HasSelection; } }

        /// <summary>
        /// feature count
        /// </summary>
        public int FeatureCount { get { return _layerBridge.FeatureCount; } }

        /// <summary>
        /// selected features count (if any)
        /// </summary>
        public int SelectedFeatureCount { get { return _layerBridge.SelectedFeatureCount; } }

        /// <summary>
        /// selected features extent
        /// </summary>
        public XtEnvelope SelectedFeaturesExtent { get { return _layerBridge.SelectedFeaturesExtent; } }

        /// <summary>
        /// layer's transparency value
        /// </summary>
        public short Transparency
        {
            get { return _layerBridge is IXtLayerEffects ? ((IXtLayerEffects)_layerBridge).Transparency : (short)0; }
            set { if (_layerBridge is IXtLayerEffects) ((IXtLayerEffects)_layerBridge).Transparency = value; }
        }

        /// <summary>
        /// can be set to false/true in order to prevent from selecting features from the layer
        /// </summary>
        public bool Selectable { get { return _layerBridge.Selectable; } }

        public sealed class PropertyNames
        {
            [PropertyChoiceSelector(HideNoSelection = true)]
            public static readonly string GeometryType = ReflectionUtils.GetPropertyName((XtFeatureLayer a) => a.GeometryType);
        }

        #endregion
    }
}
