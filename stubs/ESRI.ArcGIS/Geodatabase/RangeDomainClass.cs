// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.RangeDomainClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.Geodatabase
{
    public class RangeDomainClass : IRangeDomain, IDomain
    {
        public object MaxValue { get; set; }
        public object MinValue { get; set; }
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
