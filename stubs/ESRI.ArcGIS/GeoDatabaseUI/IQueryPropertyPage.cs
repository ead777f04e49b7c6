// Stand-in for the host's API (ESRI.ArcGIS.GeoDatabaseUI.IQueryPropertyPage): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.GeoDatabaseUI
{
    public interface IQueryPropertyPage
    {
        ITable Table { get; set; }
        string ExpressionLabel { get; set; }
        IQueryFilter QueryFilter { get; set; }
    }
}
