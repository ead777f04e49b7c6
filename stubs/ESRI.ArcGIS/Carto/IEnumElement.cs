// Stand-in for the host's API (ESRI.ArcGIS.Carto.IEnumElement): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IEnumElement
    {
        IElement Next();
        void Reset();
    }
}
