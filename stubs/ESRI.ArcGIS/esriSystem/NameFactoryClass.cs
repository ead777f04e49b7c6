// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.NameFactoryClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public class NameFactoryClass : INameFactory
    {
        public object PackageNames(IEnumName names) { return default; }
        public IEnumName UnpackageNames(ref object data) { return default; }
    }
}
