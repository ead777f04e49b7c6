// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IFeatureDataset): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFeatureDataset : IDataset
    {
        string Name { get; }
        string BrowseName { get; set; }
        IWorkspace Workspace { get; }
        IEnumDataset Subsets { get; }
        IFeatureClass CreateFeatureClass(string Name, IFields Fields, UID CLSID, UID EXTCLSID, esriFeatureType FeatureType, string ShapeFieldName, string ConfigKeyword);
        string Category { get; }
        IPropertySet PropertySet { get; }
        esriDatasetType Type { get; }
    }
}
