/*
 * Declares an internal executor that adds no behaviour to RasterCatalogImport. Its constructor
 * passes the options, output spatial reference and source straight to the base class.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using BriteTra.Executors.Kml.ImportFromKml;

namespace IxdaVan
{
    class KmlImportExecutor : RasterCatalogImport
    {
        #region Constructors

        internal KmlImportExecutor(KmlImportOptions options, ISpatialReference outputSR, INamedDescribed source)
            : base(options, outputSR, source)
        {
        }

        #endregion
    }
}
