// Stand-in for the host's API (ESRI.ArcGIS.Framework.IExtensionConfig): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Framework
{
    public interface IExtensionConfig
    {
        esriExtensionState State { get; set; }
    }
}
