// Stand-in for the host's API (ESRI.ArcGIS.Framework.ICommandItem): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public interface ICommandItem
    {
        bool Group { get; set; }
        int Index { get; }
    }
}
