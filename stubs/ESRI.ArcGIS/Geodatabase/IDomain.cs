// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IDomain): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IDomain
    {
        string Name { get; set; }
        string Description { get; set; }
        int DomainID { get; }
        esriFieldType FieldType { get; set; }
        esriMergePolicyType MergePolicy { get; set; }
        string Owner { get; set; }
        esriSplitPolicyType SplitPolicy { get; set; }
        esriDomainType Type { get; }
        bool MemberOf(object value);
    }
}
