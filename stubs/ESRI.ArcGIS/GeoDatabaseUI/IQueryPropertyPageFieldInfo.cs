// Stand-in for the host's API (ESRI.ArcGIS.GeoDatabaseUI.IQueryPropertyPageFieldInfo): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.GeoDatabaseUI
{
    public interface IQueryPropertyPageFieldInfo
    {
        void SetFieldInfo(string fieldName, IFieldInfo fieldInfo);
    }
}
