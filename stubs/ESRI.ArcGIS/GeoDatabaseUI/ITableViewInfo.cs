// Stand-in for the host's API (ESRI.ArcGIS.GeoDatabaseUI.ITableViewInfo): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.GeoDatabaseUI
{
    public interface ITableViewInfo
    {
    }
}
