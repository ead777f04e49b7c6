// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IEnumBSTR): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IEnumBSTR
    {
        string Next();
        void Reset();
    }
}
