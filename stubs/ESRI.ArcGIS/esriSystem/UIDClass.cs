// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.UIDClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public class UIDClass : UID
    {
        public int SubType { get; set; }
        public object Value { get; set; }
    }
}
