// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IUID): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IUID
    {
        int SubType { get; set; }
        object Value { get; set; }
        bool Compare(UID otherID);
        void Generate();
    }
}
