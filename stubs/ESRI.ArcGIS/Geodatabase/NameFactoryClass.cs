// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.NameFactoryClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public class NameFactoryClass : INameFactory
    {
        public object PackageNames(IEnumName names) { return default; }
        public IEnumName UnpackageNames(ref object data) { return default; }
    }
}
