/*
 * Adds feature counts, the selected-features extent, sub-layers and a mosaic-layer check to the
 * base layer, reading them from the layer bridge.
 */
namespace SoldeVik.IxdaVan.Core {

	using System.Collections.Generic;
	using System.Linq;

	public sealed class XtGeoLayer : XtBaseLayer {
		public XtGeoLayer(IXtLayerBridge layerBridge) : base(layerBridge) { }

		public int FeatureCount {
			get {
				return this._layerBridge.FeatureCount;
			}
		}

		public int SelectedFeatureCount {
			get {
				return this._layerBridge.SelectedFeatureCount;
			}
		}

		public XtEnvelope SelectedFeaturesExtent {
			get {
				return this._layerBridge.SelectedFeaturesExtent;
			}
		}

        public override IEnumerable<IXtLayer> SubLayers {
            get {
                // The projection is lazy, so a new Xt layer is created for each sub-layer on every
                // enumeration.
                return this._layerBridge.SubLayers.Select(x => CreateXtLayer(x));
            }
        }

        public bool IsMosaicLayer {
            get {
                // This tests the wrapped ArcGIS object directly instead of going through the
                // bridge.
                return OriginalObject is ESRI.ArcGIS.Carto.IMosaicLayer;
            }
        }
    }
}
