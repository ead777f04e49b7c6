using System;

namespace IxdaVan
{
    internal class KmlFileHelper
    {
        /// <summary>
        /// Returns a store file extension according to type specified by enumeration <see cref="SortDirection"/>.
        /// </summary>
        /// <param name="storeOption"></param>
        /// <returns>'.kml' or '.kmz'.</returns>
        internal static string GetExtension(SortDirection storeOption)
        {
            string extension;
            switch (storeOption)
            {
                case SortDirection.KML:
                    extension = KmlExtension;
                    break;
                case SortDirection.KMZ:
                    extension = KmzExtension;
                    break;
                default:
                    throw new NotImplementedException(string.Format(@"Internal error " + CodesForInternalErrors.INT_ERR_677, storeOption));
            }

            return extension;
        }

        public const string KmlExtension = ".kml"; // KML
        public const string KmzExtension = ".kmz"; // KMZ
    }
}
