// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPLinearUnitTypeClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPLinearUnitTypeClass : GPDataTypeBase
    {
        public override string Name => "GPLinearUnit";

        public override IGPValue CreateValue(string text)
        {
            var value = new GPLinearUnitClass();
            return value.SetAsText(text) == null ? value : null;
        }
    }
}
