// Stand-in for the host's API (ESRI.ArcGIS.Framework.IDataWindow): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public interface IDataWindow
    {
    }
}
