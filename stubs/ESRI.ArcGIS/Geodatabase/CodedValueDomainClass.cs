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
        public int CodeCount { get; set; }
        public void AddCode(object Value, string Name) { }
        public void DeleteCode(object Value) { }
        public string get_Name(int Index) { return default(string); }
        public object get_Value(int Index) { return default(object); }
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
