// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPDoubleClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPDoubleClass : GPValueBase<double>, IGPDouble
    {
        public override IGPDataType DataType => new GPDoubleTypeClass();
        protected override string Format(double value) => value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        protected override bool TryParse(string text, out double value) => double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
    }
}
