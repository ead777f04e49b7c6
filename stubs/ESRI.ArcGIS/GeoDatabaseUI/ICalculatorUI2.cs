// Stand-in for the host's API (ESRI.ArcGIS.GeoDatabaseUI.ICalculatorUI2): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
namespace ESRI.ArcGIS.GeoDatabaseUI
{
    public interface ICalculatorUI2
    {
        ITable Table { get; set; }
        string Field { get; set; }
        string Expression { get; set; }
        string PreExpression { get; set; }
        bool DoModal(int hWnd);
    }
}
