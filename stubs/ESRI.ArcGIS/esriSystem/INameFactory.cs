// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.INameFactory): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface INameFactory
    {
        object PackageNames(IEnumName names);
        IEnumName UnpackageNames(ref object data);
    }
}
