// Stand-in for the host's API (ESRI.ArcGIS.Framework.ITemplates): a plain interface or class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    /// <summary>The paths of the application's templates and document, the document last.</summary>
    public interface ITemplates
    {
        int Count { get; }
        string this[int index] { get; }
    }
}
