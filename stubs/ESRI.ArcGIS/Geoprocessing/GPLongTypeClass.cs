// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPLongTypeClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPLongTypeClass : GPDataTypeBase
    {
        public override string Name => "GPLong";

        public override IGPValue CreateValue(string text)
        {
            var value = new GPLongClass();
            return value.SetAsText(text) == null ? value : null;
        }
    }
}
