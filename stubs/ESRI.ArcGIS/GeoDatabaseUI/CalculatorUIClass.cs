// Stand-in for the host's API (ESRI.ArcGIS.GeoDatabaseUI.CalculatorUIClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
namespace ESRI.ArcGIS.GeoDatabaseUI
{
    public class CalculatorUIClass : ICalculatorUI2, ICalculatorUIJoinSettings
    {
        public bool DoModal(int hWnd) { return default; }
        public string Expression { get; set; }
        public string Field { get; set; }
        public string PreExpression { get; set; }
        public ITable Table { get; set; }
        public bool FireRowEventsForJoins { get; set; }
    }
}
