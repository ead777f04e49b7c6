// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.IMdModel): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IMdModel
    {
        IEnumMdVariable GetVariables();
    }
}
