// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IWorkspaceEdit): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IWorkspaceEdit
    {
        bool IsBeingEdited();
        void StartEditing(bool withUndoRedo);
        void StopEditing(bool saveEdits);
        void StartEditOperation();
        void StopEditOperation();
        void AbortEditOperation();
        void EnableUndoRedo();
        void DisableUndoRedo();
    }
}
