// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IMdModel): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IMdModel
    {
        IEnumMdVariable GetVariables();
    }
}
