// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxDataset): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Catalog
{
    public interface IGxDataset
    {
        IDataset Dataset { get; }
        esriDatasetType Type { get; }
    }
}
