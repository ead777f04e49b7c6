namespace SoldeVik.IxdaVan.Core
{
    public sealed class XtUnknownLayer : XtBaseLayer
    {
        public XtUnknownLayer(IXtLayerBridge layerBridge) : base(layerBridge) { }
    }
}
