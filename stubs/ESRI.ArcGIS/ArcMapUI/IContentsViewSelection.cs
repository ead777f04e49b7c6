// Stand-in for the host's API (ESRI.ArcGIS.ArcMapUI.IContentsViewSelection): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IContentsViewSelection
    {
        ISet SelectedItems { get; }
    }
}
