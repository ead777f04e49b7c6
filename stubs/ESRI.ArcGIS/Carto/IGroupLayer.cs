// Stand-in for the host's API (ESRI.ArcGIS.Carto.IGroupLayer): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IGroupLayer : ILayer
    {
        bool Expanded { get; set; }

        void Add(ILayer Layer);
        void Delete(ILayer Layer);
    }
}
