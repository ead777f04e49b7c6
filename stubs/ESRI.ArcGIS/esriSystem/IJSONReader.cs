// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IJSONReader): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IJSONReader
    {
        void ReadFromString(string json);
    }
}
