// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPNumericDomainClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPNumericDomainClass : IGPNumericDomain
    {
        private bool _hasHighLimit;
        private bool _highLimitInclusive;
        private double _highLimit;

        public bool AllowEmpty { get; set; }
        public double LowLimit { get; set; }
        public bool LowLimitInclusive { get; set; }

        public void SetHighLimit(bool inclusive, double limit)
        {
            _hasHighLimit = true;
            _highLimitInclusive = inclusive;
            _highLimit = limit;
        }

        /// <summary>
        /// A number is a member where it lies within the limits.
        /// </summary>
        public IGPMessage MemberOf(IGPValue value)
        {
            double number;
            if (value.IsEmpty() && AllowEmpty)
                return null;
            bool inRange = double.TryParse(value.GetAsText(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number)
                && (LowLimitInclusive ? number >= LowLimit : number > LowLimit)
                && (!_hasHighLimit || (_highLimitInclusive ? number <= _highLimit : number < _highLimit));
            return inRange ? null : new GPMessageClass { Type = esriGPMessageType.esriGPMessageTypeError, Description = value.GetAsText() };
        }
    }
}
