// Stand-in for the host's API (ESRI.ArcGIS.Framework.IDocument): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public interface IDocument
    {
        IApplication Parent { get; }
        string Title { get; set; }
        ICommandBars CommandBars { get; }
        esriDocumentType Type { get; }
    }
}
