// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPLinearUnitClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geoprocessing
{
    /// <summary>
    /// A value with its units; its text is the number and the units' name, as "12.5 Meters".
    /// </summary>
    public class GPLinearUnitClass : IGPLinearUnit
    {
        private bool _empty = true;
        private double _value;

        public esriUnits Units { get; set; }
        public double Value { get { return _value; } set { _value = value; _empty = false; } }
        public IGPDataType DataType => new GPLinearUnitTypeClass();
        public void Empty() { _value = 0; _empty = true; }
        public bool IsEmpty() => _empty;

        public void SetDefaultUnits(esriUnits units) => Units = units;

        public string GetAsText() =>
            _empty ? string.Empty : _value.ToString("R", System.Globalization.CultureInfo.InvariantCulture) + " " + Units.ToString().Substring(4);

        public IGPMessage SetAsText(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) { Empty(); return null; }
            string[] parts = text.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            double value;
            esriUnits units = esriUnits.esriUnknownUnits;
            if (!double.TryParse(parts[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value)
                || (parts.Length > 1 && !Enum.TryParse("esri" + parts[1], true, out units)))
                return new GPMessageClass { Type = esriGPMessageType.esriGPMessageTypeError, Description = text };
            Value = value;
            if (parts.Length > 1)
                Units = units;
            return null;
        }
    }
}
