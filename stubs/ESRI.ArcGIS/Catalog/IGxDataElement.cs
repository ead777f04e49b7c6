// Stand-in for the host's API (ESRI.ArcGIS.Catalog.IGxDataElement): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Catalog
{
    public interface IGxDataElement
    {
        IDataElement GetDataElement(IDEBrowseOptions browseOptions);
    }
}
