// Stand-in for the host's API (ESRI.ArcGIS.Carto.IGraphicsContainer): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IGraphicsContainer
    {
        IElement Next();
        void Reset();
        void DeleteElement(IElement Element);
        void AddElement(IElement Element, int zorder);
        void DeleteAllElements();
        IFrameElement FindFrame(object frameObject);
    }
}
