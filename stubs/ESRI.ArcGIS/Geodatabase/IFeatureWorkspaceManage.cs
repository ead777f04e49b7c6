// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IFeatureWorkspaceManage): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFeatureWorkspaceManage
    {
        void DeleteByName(IDatasetName aName);
    }
}
