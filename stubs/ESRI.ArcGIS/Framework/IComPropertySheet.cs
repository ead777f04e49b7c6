// Stand-in for the host's API (ESRI.ArcGIS.Framework.IComPropertySheet): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;
namespace ESRI.ArcGIS.Framework
{
    public interface IComPropertySheet
    {
        string Title { get; set; }
        void AddCategoryID(UID categoryID);
        bool EditProperties(ISet objectSet, int parentWindow);
    }
}
