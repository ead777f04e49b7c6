/*
 * Adapters over ArcObjects group and feature layers that expose transparency through ILayerEffects
 * on the wrapped layer held in the base class's layer field. The parameterless constructors wrap a
 * newly created layer. The group adapter adds and removes children using the ArcObjects object
 * behind each IXtLayer.
 */
using SoldeVik.IxdaVan.Core;
using ESRI.ArcGIS.Carto;

namespace IxdaVan {
    internal sealed class GroupLayerAdapter : LayerBridge, IXtLayerEffects {
        public GroupLayerAdapter()
            : base(new GroupLayerClass()) { }

        public GroupLayerAdapter(IGroupLayer ao)
            : base(ao) { }

        public void AddLayer(IXtLayer layer) {
            var grpLayer = (IGroupLayer)this.layer;
            // Requires the wrapped layer to be an IGroupLayer and the child's OriginalObject to be
            // an ILayer, else the casts throw.
            grpLayer.Add((ILayer)layer.OriginalObject);
        }
        public void RemoveLayer(IXtLayer layer) {
            var grpLayer = this.layer as ICompositeLayer;
            // A non-composite wrapped layer makes removal a silent no-op.
            if (grpLayer == null) return;
            for (int i = 0; i < grpLayer.Count; i++) {
                // Children are matched by reference identity against the child's original
                // ArcObjects object.
                if (grpLayer.get_Layer(i) != layer.OriginalObject) continue;
                var grpLayerDelete = (IGroupLayer)this.layer;
                grpLayerDelete.Delete((ILayer)layer.OriginalObject);
            }
        }

        // --------- IXtLayerEffects implementation ---------

        public short Transparency {
            // Throws InvalidCastException if the wrapped layer does not implement ILayerEffects.
            get { return ((ILayerEffects)layer).Transparency; }
            set { ((ILayerEffects)layer).Transparency = value; }
        }
    }

    internal sealed class FeatureLayerAdapter : LayerBridge, IXtLayerEffects {
        public FeatureLayerAdapter()
            : base(new FeatureLayerClass()) { }

        public FeatureLayerAdapter(IFeatureLayer ao)
            : base(ao) { }

        // --------- IXtLayerEffects implementation ---------

        public short Transparency {
            get { return ((ILayerEffects)layer).Transparency; }
            set { ((ILayerEffects)layer).Transparency = value; }
        }
    }
}
