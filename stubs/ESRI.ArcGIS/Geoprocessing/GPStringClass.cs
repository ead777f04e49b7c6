// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPStringClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPStringClass : GPValueBase<string>, IGPString
    {
        public override IGPDataType DataType => new GPStringTypeClass();
        protected override string Format(string value) => value;
        protected override bool TryParse(string text, out string value) => (value = text) != null;
    }
}
