// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.JSONReaderClass): a plain class that keeps the text it is given; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public class JSONReaderClass : IJSONReader
    {
        public string Text { get; private set; }

        public void ReadFromString(string json) { Text = json; }
    }
}
