// Stand-in for the host program's map document: one map, a title, its application, its command bars, and the document events
// that the host raises when a document is made or opened.
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;

namespace IxdaVan.Host
{
    public class HostDocument : IDocument, IMxDocument, IDocumentEvents_Event
    {
        public HostDocument(IApplication parent)
        {
            Parent = parent;
        }

        public ICommandBars CommandBars { get; } = new HostCommandBars();
        public IApplication Parent { get; }
        public string Title { get; set; } = "Untitled";
        public IMap FocusMap { get; set; } = new MapClass();
        public IPageLayout PageLayout { get; set; } = new PageLayoutClass();
        public bool DelayUpdateContents { get; set; }
        public esriDocumentType Type => esriDocumentType.esriMapDocument;
        public IActiveView ActiveView { get; set; }
        public ITableProperties TableProperties { get; set; } = new TablePropertiesClass();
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
        public void UpdateContents() { }
        public void AddLayer(ILayer layer) => FocusMap.AddLayer(layer);

        public event IDocumentEvents_NewDocumentEventHandler NewDocument;
        public event IDocumentEvents_OpenDocumentEventHandler OpenDocument;
        public event IDocumentEvents_ActiveViewChangedEventHandler ActiveViewChanged;
        public event IDocumentEvents_BeforeCloseDocumentEventHandler BeforeCloseDocument;
        public event IDocumentEvents_CloseDocumentEventHandler CloseDocument;
        public event IDocumentEvents_MapsChangedEventHandler MapsChanged;
        public event IDocumentEvents_OnContextMenuEventHandler OnContextMenu;

        /// <summary>Makes the document anew, as the host's New command does, and tells the listeners.</summary>
        public void New()
        {
            NewDocument?.Invoke();
        }

        /// <summary>Opens a map document by its title, as the host's Open command does, and tells the listeners.</summary>
        public void Open(string title)
        {
            Title = title;
            OpenDocument?.Invoke();
        }
    }
}
