// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPCompositeDomain): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPCompositeDomain : IGPDomain
    {
        void AddDomain(IGPDomain domain);
        void RemoveDomain(int index);
        IGPDomain get_Domain(int index);
        int Count { get; }
        IndexedProperty<int, IGPDomain> Domain { get; }
    }
}
