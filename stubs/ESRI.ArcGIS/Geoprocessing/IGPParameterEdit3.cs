// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IGPParameterEdit3): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPParameterEdit3 : IGPParameterEdit2
    {
        IGPSchema Schema { get; set; }
    }
}
