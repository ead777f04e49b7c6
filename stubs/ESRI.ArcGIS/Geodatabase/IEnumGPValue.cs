// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IEnumGPValue): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geoprocessing;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IEnumGPValue
    {
        IGPValue Next();
        void Reset();
    }
}
