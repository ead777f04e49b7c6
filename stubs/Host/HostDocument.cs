// Stand-in for the host program's map document: one map, a title, its application.
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;

namespace IxdaVan.Host
{
    public class HostDocument : IDocument, IMxDocument
    {
        public HostDocument(IApplication parent)
        {
            Parent = parent;
        }

        public IApplication Parent { get; }
        public string Title { get; set; } = "Untitled";
        public IMap FocusMap { get; set; } = new MapClass();
        public IActiveView ActiveView { get; set; }
        public IActiveView ActivatedView => ActiveView;
        public IContentsView CurrentContentsView { get; set; }
        public IMaps Maps
        {
            get
            {
                var maps = new MapsClass();
                maps.Add(FocusMap);
                return maps;
            }
        }
        public int ContentsViewCount => CurrentContentsView == null ? 0 : 1;
        public IContentsView get_ContentsView(int index) => CurrentContentsView;
        public object SelectedItem => CurrentContentsView?.SelectedItem;
        public ILayer SelectedLayer => SelectedItem as ILayer;
        public ICommandBars CommandBars => null;
        public void UpdateContents() { }
        public void AddLayer(ILayer layer) => FocusMap.AddLayer(layer);
    }
}
