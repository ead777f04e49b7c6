// Stand-in for the host's API (ESRI.ArcGIS.CatalogUI.ISpatialReferenceDialog2): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;
namespace ESRI.ArcGIS.CatalogUI
{
    public interface ISpatialReferenceDialog2
    {
        ISpatialReference DoModalCreate(bool hasXY, bool hasZ, bool hasM, int hParentWindow);
        ISpatialReference DoModalEdit(ISpatialReference spatialReference, bool hasXY, bool hasZ, bool hasM, bool coordPageReadOnly,
            bool xyDomainPageReadOnly, bool mDomainPageReadOnly, bool zDomainPageReadOnly, int hParentWindow);
    }
}
