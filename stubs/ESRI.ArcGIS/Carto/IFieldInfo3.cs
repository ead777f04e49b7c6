// Stand-in for the host's API (ESRI.ArcGIS.Carto.IFieldInfo3): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Carto
{
    public interface IFieldInfo3 : IFieldInfo
    {
        bool Readonly { get; }
    }
}
