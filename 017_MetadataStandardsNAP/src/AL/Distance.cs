/*
 * Stores a numeric distance with its unit as a string. A new instance is 0.0 in "m", and changing
 * Uom does not convert Value.
 */
namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  Distance (Helper.md)
    /// </summary>
    [System.Serializable]
    public class Distance
    {
        private double _value;
        private string _uom;
        public double Value { get { return _value; } set { _value = value; } }

        public string Uom { get { return _uom; } set { _uom = value; } }

        public Distance()
        {
            _value = 0.0;
            _uom = "m";
        }
    }
}
