// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxDataElementHelper): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Catalog
{
    public interface IGxDataElementHelper
    {
        void RetrieveDEFullProperties(IDataElement dataElement);
        void RetrieveDEBaseProperties(IDataElement dataElement);
    }
}
