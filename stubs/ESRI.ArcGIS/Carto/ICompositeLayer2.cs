// Stand-in for the host's API (ESRI.ArcGIS.Carto.ICompositeLayer2): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface ICompositeLayer2 : ICompositeLayer
    {
        bool Expanded { get; set; }
    }
}
