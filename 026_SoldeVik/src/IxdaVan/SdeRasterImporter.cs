/*
 * Opens or creates the raster catalog through the base class. When the catalog is also a feature
 * class, it stores in each attribute field the index of the matching catalog column.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using BriteTra.Executors.Kml.ImportFromKml;

namespace IxdaVan
{
    internal class SdeRasterImporter : RasterCatalogImport
    {
        internal SdeRasterImporter(KmlImportOptions kmlImportOptions, ISpatialReference sourceSpatialReference, INamedDescribed context) :
            base(kmlImportOptions, sourceSpatialReference, context)
        {
        }

        protected override IRasterCatalog OpenOrCreateCatalog()
        {
            var rasterCatalog = base.OpenOrCreateCatalog();
            var featureWorkspace = rasterCatalog as IFeatureClass;
            // If the catalog is not a feature class, the field indexes keep their earlier values.
            if (featureWorkspace is object)
            {
                foreach (var rgoField in AttributeFields)
                {
                    // The exact field name is tried first, then the alias; if neither matches, the
                    // stored index is -1.
                    int rgoFieldIndex = featureWorkspace.Fields.FindField(rgoField.FieldName);
                    if (rgoFieldIndex == -1)
                        rgoFieldIndex = featureWorkspace.Fields.FindFieldByAliasName(rgoField.FieldName);
                    rgoField.Index = rgoFieldIndex;
                }
            }
            return rasterCatalog;
        }
    }
}
