// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPBooleanTypeClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPBooleanTypeClass : GPDataTypeBase
    {
        public override string Name => "GPBoolean";

        public override IGPValue CreateValue(string text)
        {
            var value = new GPBooleanClass();
            return value.SetAsText(text) == null ? value : null;
        }
    }
}
