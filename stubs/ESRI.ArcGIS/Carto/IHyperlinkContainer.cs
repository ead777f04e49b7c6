// Stand-in for the host's API (ESRI.ArcGIS.Carto.IHyperlinkContainer): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IHyperlinkContainer
    {
        int HyperlinkCount { get; }
        IHyperlink get_Hyperlink(int index);
        void AddHyperlink(IHyperlink link);
        void RemoveHyperlink(int index);
    }
}
