// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.CodedValueDomainClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.Geodatabase
{
    public class CodedValueDomainClass : ICodedValueDomain, IDomain
    {
        private readonly System.Collections.Generic.List<object> values = new System.Collections.Generic.List<object>();
        private readonly System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
        public int CodeCount => values.Count;
        public void AddCode(object Value, string Name) { values.Add(Value); names.Add(Name); }
        public void DeleteCode(object Value) { int i = values.IndexOf(Value); if (i >= 0) { values.RemoveAt(i); names.RemoveAt(i); } }
        public string get_Name(int Index) { return names[Index]; }
        public object get_Value(int Index) { return values[Index]; }
        IndexedProperty<int, string> ICodedValueDomain.Name => new IndexedProperty<int, string>(get_Name);
        IndexedProperty<int, object> ICodedValueDomain.Value => new IndexedProperty<int, object>(get_Value);
        public string Name { get; set; }
        public string Description { get; set; }
        public int DomainID { get; set; }
        public esriFieldType FieldType { get; set; }
        public esriMergePolicyType MergePolicy { get; set; }
        public string Owner { get; set; }
        public esriSplitPolicyType SplitPolicy { get; set; }
        public esriDomainType Type { get; set; }
        public bool MemberOf(object value) { return default(bool); }
    }
}
