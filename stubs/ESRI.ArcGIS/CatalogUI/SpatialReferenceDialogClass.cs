// Stand-in for the host's API (ESRI.ArcGIS.CatalogUI.SpatialReferenceDialogClass): the host's coordinate system dialog. No user picks here: it keeps its context, and its DoModal calls end as a cancelled dialog does (no spatial reference).
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
namespace ESRI.ArcGIS.CatalogUI
{
    public class SpatialReferenceDialogClass : ISpatialReferenceDialog2, ISpatialReferenceDialogContext
    {
        public IBasicMap BasicMap { get; set; }
        public esriSpatialReferenceXYFilter XYFilter { get; set; }

        public ISpatialReference DoModalCreate(bool hasXY, bool hasZ, bool hasM, int hParentWindow) { return null; }

        public ISpatialReference DoModalEdit(ISpatialReference spatialReference, bool hasXY, bool hasZ, bool hasM, bool coordPageReadOnly,
            bool xyDomainPageReadOnly, bool mDomainPageReadOnly, bool zDomainPageReadOnly, int hParentWindow) { return null; }
    }
}
