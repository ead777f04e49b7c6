// Stand-in for the host's API (ESRI.ArcGIS.Framework.ComPropertySheetClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;
namespace ESRI.ArcGIS.Framework
{
    public class ComPropertySheetClass : IComPropertySheet
    {
        public string Title { get; set; }
        public void AddCategoryID(UID categoryID) { }
        public bool EditProperties(ISet objectSet, int parentWindow) { return default; }
    }
}
