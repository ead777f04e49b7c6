// Stand-in for the host's API (ESRI.ArcGIS.Editor.IEditor): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Editor
{
    public interface IEditor
    {
    }
}
