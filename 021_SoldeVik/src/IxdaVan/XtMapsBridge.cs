using ESRI.ArcGIS.Carto;
using SoldeVik.IxdaVan.Core;

namespace IxdaVan
{
    /// <summary>
    /// Implements <see cref="IXtMapsBridge"/> on the document's maps.
    /// </summary>
    sealed class XtMapsBridge : IXtMapsBridge
    {
        private readonly IMaps _maps;

        public XtMapsBridge(IMaps maps)
        {
            _maps = maps;
        }

        public int Count
        {
            get { return _maps.Count; }
        }

        public void Add(IXtMap map)
        {
            _maps.Add((IMap)map.OriginalObject);
        }
    }
}
