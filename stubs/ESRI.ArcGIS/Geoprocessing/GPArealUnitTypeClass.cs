// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPArealUnitTypeClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPArealUnitTypeClass : GPDataTypeBase
    {
        public override string Name => "GPArealUnit";

        public override IGPValue CreateValue(string text)
        {
            var value = new GPArealUnitClass();
            return value.SetAsText(text) == null ? value : null;
        }
    }
}
