namespace SoldeVik.IxdaVan.Core
{
    public sealed class XtAnnotationLayer : XtBaseLayer
    {
        public XtAnnotationLayer(IXtLayerBridge layerBridge) : base(layerBridge) { }

        public int SelectedFeatureCount
        {
            get { return _layerBridge.SelectedFeatureCount; }
        }
    }
}
