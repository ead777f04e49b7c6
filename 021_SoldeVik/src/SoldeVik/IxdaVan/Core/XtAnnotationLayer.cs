namespace SoldeVik.IxdaVan.Core
{
    public sealed class XtAnnotationLayer : XtBaseLayer
    {
        public XtAnnotationLayer(IXtLayerBridge layerBridge) : base(layerBridge) { }
    }
}
