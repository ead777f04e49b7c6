// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IFields2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFields2 : IFields
    {
        void FindFieldIgnoreQualification(ISQLSyntax sqlSyntax, string Name, out int Index);
    }
}
