// Stand-in for the host's API (ESRI.ArcGIS.Carto.IDataGraphCollection): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IDataGraphCollection
    {
        void AddDataGraph(IDataGraphBase dataGraph);
    }
}
