// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPLongClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPLongClass : GPValueBase<int>, IGPLong
    {
        public override IGPDataType DataType => new GPLongTypeClass();
        protected override string Format(int value) => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        protected override bool TryParse(string text, out int value) => int.TryParse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value);
    }
}
