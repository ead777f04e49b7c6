// Stand-in for the host's API (ESRI.ArcGIS.Framework.IApplicationRefreshBitmap): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Framework
{
    public interface IApplicationRefreshBitmap
    {
        void RefreshBitmap(UID uid);
    }
}
