// Stand-in for the host's API (ESRI.ArcGIS.Carto.IDocumentInfo2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IDocumentInfo2 : IDocumentInfo
    {
        string Credits { get; set; }
        object DateExported { get; }
        object DatePrinted { get; }
        object DateSaved { get; }
        string Folder { get; }
        string Name { get; }
        bool RelativePaths { get; set; }
    }
}
