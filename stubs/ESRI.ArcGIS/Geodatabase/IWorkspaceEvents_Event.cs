// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IWorkspaceEvents_Event): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IWorkspaceEvents_Event
    {
        event IWorkspaceEvents_OnDeleteDatasetEventHandler OnDeleteDataset;
    }
}
