// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IObjectCopy): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IObjectCopy
    {
        object Copy(object pInObject);
    }
}
