// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IPersistStream): a plain interface written from the suite's calls; no GIS engine.
using System;

namespace ESRI.ArcGIS.esriSystem
{
    public interface IPersistStream : IPersist
    {
        new void GetClassID(out Guid pClassID);
        void IsDirty();
        void Load(IStream pstm);
        void Save(IStream pstm, int fClearDirty);
        void GetSizeMax(out _ULARGE_INTEGER pcbSize);
    }
}
