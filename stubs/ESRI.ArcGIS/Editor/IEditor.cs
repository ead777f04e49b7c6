// Stand-in for the host's API (ESRI.ArcGIS.Editor.IEditor): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Editor
{
    public interface IEditor
    {
        IWorkspace EditWorkspace { get; }
        esriEditState EditState { get; }
        void AbortOperation();
        void StartEditing(IWorkspace workspace);
        void StartOperation();
        void StopEditing(bool saveChanges);
        void StopOperation(string menuText);
    }
}
