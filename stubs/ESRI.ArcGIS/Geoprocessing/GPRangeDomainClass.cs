// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPRangeDomainClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPRangeDomainClass : IGPDomain
    {
        public object MinValue { get; set; }
        public object MaxValue { get; set; }

        /// <summary>
        /// A number is a member where it lies between the minimum and the maximum, both taken in.
        /// </summary>
        public IGPMessage MemberOf(IGPValue value)
        {
            double number;
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            bool inRange = double.TryParse(value.GetAsText(), System.Globalization.NumberStyles.Float, culture, out number)
                && (MinValue == null || number >= System.Convert.ToDouble(MinValue, culture))
                && (MaxValue == null || number <= System.Convert.ToDouble(MaxValue, culture));
            return inRange ? null : new GPMessageClass { Type = esriGPMessageType.esriGPMessageTypeError, Description = value.GetAsText() };
        }
    }
}
