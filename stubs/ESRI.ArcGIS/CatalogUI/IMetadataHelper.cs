// Stand-in for the host's API (ESRI.ArcGIS.CatalogUI.IMetadataHelper): a plain interface or class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.CatalogUI
{
    public interface IMetadataHelper
    {
        string StylesheetPath { get; }
    }
}
