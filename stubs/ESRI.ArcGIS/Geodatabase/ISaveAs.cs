// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.ISaveAs): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface ISaveAs
    {
        bool CanSaveAs(string format);
        IDataset SaveAs(string Name, IWorkspace Workspace, string format);
    }
}
