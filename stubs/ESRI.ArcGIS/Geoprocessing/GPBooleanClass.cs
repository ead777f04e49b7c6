// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPBooleanClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPBooleanClass : GPValueBase<bool>, IGPBoolean
    {
        public override IGPDataType DataType => new GPBooleanTypeClass();
        protected override string Format(bool value) => value ? "true" : "false";
        protected override bool TryParse(string text, out bool value) => bool.TryParse(text, out value);
    }
}
