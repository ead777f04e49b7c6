// Stand-in for the host's API (ESRI.ArcGIS.GeoDatabaseUI.ITableViewTableFields): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Carto;

namespace ESRI.ArcGIS.GeoDatabaseUI
{
    public interface ITableViewTableFields
    {
        ITableFields TableFields { get; set; }
    }
}
