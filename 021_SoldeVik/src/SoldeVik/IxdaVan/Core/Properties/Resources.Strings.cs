namespace SoldeVik.IxdaVan.Core.Properties
{
    public partial class Resources
    {
        /// <summary>
        ///   Texts of the exceptions and messages that the GeoRSS geometries raise.
        /// </summary>
        public static class Strings
        {
            public static class Exceptions
            {
                public const string ArgNotOfType = "The argument is not of the expected type.";
            }

            public static class Messages
            {
                public const string LinearRingNotClosed = "The linear ring is not closed.";

                public const string PolygonMissesExteriorRing = "The polygon has no exterior ring.";
            }
        }
    }
}
