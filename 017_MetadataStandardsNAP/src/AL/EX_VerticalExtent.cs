/*
 * Gives a vertical range as minimum and maximum NapReal values together with the SC_CRS they refer
 * to. The setters never compare the two bounds, and all three fields keep their type defaults
 * until set.
 */
namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  EX_VerticalExtent (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class EX_VerticalExtent
    {
        private NapReal _minimumValue;
        private NapReal _maximumValue;
        private SC_CRS _verticalCRS;

        public NapReal MinimumValue { get { return _minimumValue; } set { _minimumValue = value; } }
        public NapReal MaximumValue { get { return _maximumValue; } set { _maximumValue = value; } }
        public SC_CRS VerticalCrs { get { return _verticalCRS; } set { _verticalCRS = value; } }
    }
}
