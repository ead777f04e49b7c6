// Stand-in for the host's API (ESRI.ArcGIS.Editor.IEditor): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
namespace ESRI.ArcGIS.Editor
{
    public interface IEditor
    {
        esriEditState EditState { get; }
        IWorkspace EditWorkspace { get; }
        void StartEditing(IWorkspace workspace);
        void StopEditing(bool saveChanges);
        void StartOperation();
        void StopOperation(string menuText);
        void AbortOperation();
    }
}
