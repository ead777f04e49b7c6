// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPStringTypeClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPStringTypeClass : GPDataTypeBase
    {
        public override string Name => "GPString";

        public override IGPValue CreateValue(string text)
        {
            var value = new GPStringClass();
            return value.SetAsText(text) == null ? value : null;
        }
    }
}
