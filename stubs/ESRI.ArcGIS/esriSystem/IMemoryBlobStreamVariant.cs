// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.IMemoryBlobStreamVariant): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.esriSystem
{
    public interface IMemoryBlobStreamVariant
    {
        void ImportFromVariant(object Value);
        void ExportToVariant(out object Value);
    }
}
