// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IProgressor): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IProgressor
    {
        string Message { get; set; }
        void Hide();
        void Show();
        void Step();
    }
}
