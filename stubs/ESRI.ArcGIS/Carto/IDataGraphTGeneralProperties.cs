// Stand-in for the host's API (ESRI.ArcGIS.Carto.IDataGraphTGeneralProperties): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IDataGraphTGeneralProperties
    {
        bool Show3D { get; set; }
        string Title { get; set; }
    }
}
