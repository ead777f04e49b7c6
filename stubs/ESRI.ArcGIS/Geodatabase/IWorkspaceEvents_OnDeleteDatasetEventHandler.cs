// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IWorkspaceEvents_OnDeleteDatasetEventHandler): a plain delegate written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public delegate void IWorkspaceEvents_OnDeleteDatasetEventHandler(IDataset oldDataset);
}
