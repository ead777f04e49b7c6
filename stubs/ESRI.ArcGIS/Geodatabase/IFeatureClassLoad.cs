// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IFeatureClassLoad): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFeatureClassLoad
    {
        bool LoadOnlyMode { get; set; }
    }
}
