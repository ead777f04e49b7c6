// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IMetadata): a plain interface or class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IMetadata
    {
        IPropertySet Metadata { get; set; }
        void Synchronize(esriMetadataSyncAction action, int interval);
    }
}
