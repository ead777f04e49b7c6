// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IConfigurationParameter): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public interface IConfigurationParameter
    {
        string ConfigurationString { get; set; }
        string Name { get; set; }
    }
}
