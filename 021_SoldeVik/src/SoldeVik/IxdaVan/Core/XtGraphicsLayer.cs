namespace SoldeVik.IxdaVan.Core
{
    public sealed class XtGraphicsLayer : XtBaseLayer
    {
        public XtGraphicsLayer(IXtLayerBridge layerBridge) : base(layerBridge) { }
    }
}
