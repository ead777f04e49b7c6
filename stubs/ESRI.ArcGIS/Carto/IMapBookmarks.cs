// Stand-in for the host's API (ESRI.ArcGIS.Carto.IMapBookmarks): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IMapBookmarks
    {
        void AddBookmark(ISpatialBookmark Bookmark);
    }
}
