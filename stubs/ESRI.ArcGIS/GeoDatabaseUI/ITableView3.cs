// Stand-in for the host's API (ESRI.ArcGIS.GeoDatabaseUI.ITableView3): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.GeoDatabaseUI
{
    public interface ITableView3 : ITableView
    {
        bool ShowAliasNamesInColumnHeadings { get; set; }
    }
}
