// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPDoubleTypeClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPDoubleTypeClass : GPDataTypeBase
    {
        public override string Name => "GPDouble";

        public override IGPValue CreateValue(string text)
        {
            var value = new GPDoubleClass();
            return value.SetAsText(text) == null ? value : null;
        }
    }
}
