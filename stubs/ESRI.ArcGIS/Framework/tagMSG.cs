// Stand-in for the host's API (ESRI.ArcGIS.Framework.tagMSG): a plain struct written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public struct tagMSG
    {
    }
}
