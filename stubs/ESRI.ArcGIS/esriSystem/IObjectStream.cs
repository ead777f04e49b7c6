// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IObjectStream): a plain interface written from the suite's calls; no GIS engine.
using System;

namespace ESRI.ArcGIS.esriSystem
{
    public interface IObjectStream
    {
        IStream Stream { get; set; }
        void RemoteRead(out byte pv, uint cb, out uint pcbRead);
        void RemoteWrite(ref byte pv, uint cb, out uint pcbWritten);
        void SaveObject(object pUnk);
        object LoadObject(ref Guid riid, object pUnkOuter);
    }
}
