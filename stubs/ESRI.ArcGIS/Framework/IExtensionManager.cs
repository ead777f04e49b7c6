// Stand-in for the host's API (ESRI.ArcGIS.Framework.IExtensionManager): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Framework
{
    public interface IExtensionManager
    {
        int ExtensionCount { get; }
        IExtension get_Extension(int Index);
    }
}
