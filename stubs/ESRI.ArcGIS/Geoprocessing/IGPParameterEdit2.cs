// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPParameterEdit2): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPParameterEdit2 : IGPParameterEdit
    {
        bool Managed { get; set; }
        void AddDependency(string name);
    }
}
