// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IWorkspaceEdit2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IWorkspaceEdit2 : IWorkspaceEdit
    {
        bool IsInEditOperation { get; }
        void AbortEditOperation();
        void DisableUndoRedo();
        void EnableUndoRedo();
        void StartEditing(bool withUndoRedo);
        void StartEditOperation();
        void StopEditOperation();
        void StopEditing(bool saveEdits);
    }
}
