// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IPersist): a plain interface written from the suite's calls; no GIS engine.
using System;

namespace ESRI.ArcGIS.esriSystem
{
    public interface IPersist
    {
        void GetClassID(out Guid pClassID);
    }
}
