namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// The maps of a document.
    /// </summary>
    public sealed class XtMaps : IXtMaps
    {
        private readonly IXtMapsBridge _bridge;

        public XtMaps(IXtMapsBridge bridge)
        {
            _bridge = bridge;
        }

        public int Count
        {
            get { return _bridge.Count; }
        }

        public void Add(IXtMap map)
        {
            _bridge.Add(map);
        }
    }
}
