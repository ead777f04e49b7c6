// Stand-in for the host's API (ESRI.ArcGIS.Display.IConnectionPointContainer): a plain interface written from the suite's calls; no GIS engine.
using System;

namespace ESRI.ArcGIS.Display
{
    public interface IConnectionPointContainer
    {
        void EnumConnectionPoints(out IEnumConnectionPoints ppEnum);
        void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP);
    }
}
