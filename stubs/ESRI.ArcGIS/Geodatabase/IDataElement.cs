// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IDataElement): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IDataElement : IGPValue
    {
        string CatalogPath { get; set; }
        string Name { get; set; }
        string GetBaseName();
        string GetExtension();
        string GetFile();
        string GetPath();
    }
}
