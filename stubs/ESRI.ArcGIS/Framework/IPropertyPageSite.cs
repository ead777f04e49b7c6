// Stand-in for the host's API (ESRI.ArcGIS.Framework.IPropertyPageSite): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public interface IPropertyPageSite
    {
    }
}
