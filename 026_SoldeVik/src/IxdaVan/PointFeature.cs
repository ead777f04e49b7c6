/*
 * Stores a point's OID, ordinal and location, and bases equality and hashing on the OID alone.
 */
namespace IxdaVan
{
    class PointFeature
    {
        public int OID;
        public int Ordinal;
        public ESRI.ArcGIS.esriSystem.WKSPoint Location;
        public override bool Equals(object obj)
        {
            // An argument that is not a PointFeature throws InvalidCastException.
            return obj != null && ((PointFeature)obj).OID == this.OID;
        }
        public override int GetHashCode()
        {
            return this.OID;
        }
    }
}
