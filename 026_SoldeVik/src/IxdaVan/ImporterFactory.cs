/*
 * Picks the raster importer for the output workspace: a shapefile workspace gets
 * RasterDataTableWriter, an SDE workspace gets SdeRasterImporter, and any other workspace gets
 * KmlImportExecutor.
 */
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using BriteTra.Executors.Kml.ImportFromKml;

namespace IxdaVan
{
    internal class ImporterFactory
    {
        internal static BaseRasterImporter SessionFor(KmlImportOptions kmlImportOptions, ISpatialReference ourSpatialReference, INamedDescribed context)
        {
            // The shapefile test runs first, so it wins if a workspace reports both kinds.
            var isShapefileWorkspace = kmlImportOptions.OutputWorkspace.IsShapefileWorkspace();
            if (isShapefileWorkspace)
            {
                return new RasterDataTableWriter(kmlImportOptions, ourSpatialReference, context);
            }
            if (kmlImportOptions.OutputWorkspace.IsSdeWorkspace())
            {
                return new SdeRasterImporter(kmlImportOptions, ourSpatialReference, context);
            }
            return new KmlImportExecutor(kmlImportOptions, ourSpatialReference, context);
        }
    }
}
