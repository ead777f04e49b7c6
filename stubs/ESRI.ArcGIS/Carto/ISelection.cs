// Stand-in for the host's API (ESRI.ArcGIS.Carto.ISelection): a plain interface written from the suite's calls (a map's feature selection, read as an IEnumFeature); no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface ISelection
    {
    }
}
