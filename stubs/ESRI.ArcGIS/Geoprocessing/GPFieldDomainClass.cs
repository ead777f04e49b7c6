// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPFieldDomainClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPFieldDomainClass : IGPFieldDomain
    {
        private readonly List<esriFieldType> _types = new List<esriFieldType>();
        private readonly List<string> _excludedFields = new List<string>();

        public int Count => _types.Count;
        public void AddExcludeField(string FieldName) => _excludedFields.Add(FieldName);
        public void AddType(esriFieldType Type) => _types.Add(Type);
        public void DeleteType(esriFieldType Type) => _types.Remove(Type);
        public esriFieldType get_Type(int Index) => _types[Index];

        /// <summary>
        /// A field name is a member unless it is excluded.
        /// </summary>
        public IGPMessage MemberOf(IGPValue value) =>
            _excludedFields.Contains(value.GetAsText()) ? new GPMessageClass { Type = esriGPMessageType.esriGPMessageTypeError, Description = value.GetAsText() } : null;
    }
}
