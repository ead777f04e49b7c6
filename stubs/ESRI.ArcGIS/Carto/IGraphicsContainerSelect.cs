// Stand-in for the host's API (ESRI.ArcGIS.Carto.IGraphicsContainerSelect): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IGraphicsContainerSelect
    {
        bool ElementSelected(IElement Element);
        int ElementSelectionCount { get; }
        IEnumElement SelectedElements { get; }
    }
}
