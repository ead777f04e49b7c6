// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IWorkspaceDomains2): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IWorkspaceDomains2
    {
        IEnumDomain Domains { get; }
        int AddDomain(IDomain Domain);
        void AlterDomain(IDomain Domain);
        void DeleteDomain(string DomainName);
        bool get_CanDeleteDomain(string DomainName);
        IDomain get_DomainByName(string DomainName);
    }
}
