// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.ITrackCancel): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface ITrackCancel
    {
        int CheckTime { get; set; }
        IProgressor Progressor { get; set; }
        void Cancel();
        bool Continue();
    }
}
