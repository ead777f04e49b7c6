// Stand-in for the host's API (ESRI.ArcGIS.GeoDatabaseUI.QueryPropertyPageClass): a plain class written from the suite's calls; no GIS engine. Keeps what is set and the field infos by name.
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.GeoDatabaseUI
{
    public class QueryPropertyPageClass : IQueryPropertyPage, IQueryPropertyPageFieldInfo
    {
        private readonly Dictionary<string, IFieldInfo> _fieldInfos = new Dictionary<string, IFieldInfo>();
        public ITable Table { get; set; }
        public string ExpressionLabel { get; set; }
        public IQueryFilter QueryFilter { get; set; }
        public void SetFieldInfo(string fieldName, IFieldInfo fieldInfo) { _fieldInfos[fieldName] = fieldInfo; }
    }
}
