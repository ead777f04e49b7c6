// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.IMxDocument): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;

namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IMxDocument
    {
        IMap FocusMap { get; set; }
        IActiveView ActiveView { get; set; }
        IActiveView ActivatedView { get; }
        IContentsView CurrentContentsView { get; set; }
        IMaps Maps { get; }
        int ContentsViewCount { get; }
        IContentsView get_ContentsView(int index);
        object SelectedItem { get; }
        ILayer SelectedLayer { get; }
        void UpdateContents();
        void AddLayer(ILayer layer);
        ITableProperties TableProperties { get; }
        IPageLayout PageLayout { get; set; }
        bool DelayUpdateContents { get; set; }
    }
}
