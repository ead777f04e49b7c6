/*
 * Describes a geographic extent as four NapDecimal edges: west and east longitudes, south and
 * north latitudes. Each setter stores its edge on its own and compares nothing, so a box with west
 * 7 and east 3 is kept exactly as given.
 */
namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  EX_GeographicBoundingBox (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class EX_GeographicBoundingBox : EX_GeographicExtent
    {
        private NapDecimal _westBoundLongitude;
        private NapDecimal _eastBoundLongitude;
        private NapDecimal _southBoundLatitude;
        private NapDecimal _northBoundLatitude;

        public NapDecimal WestBoundLongitude { get { return _westBoundLongitude; } set { _westBoundLongitude = value; } }
        public NapDecimal EastBoundLongitude { get { return _eastBoundLongitude; } set { _eastBoundLongitude = value; } }
        public NapDecimal SouthBoundLatitude { get { return _southBoundLatitude; } set { _southBoundLatitude = value; } }
        public NapDecimal NorthBoundLatitude { get { return _northBoundLatitude; } set { _northBoundLatitude = value; } }
    }
}
