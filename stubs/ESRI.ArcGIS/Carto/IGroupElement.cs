// Stand-in for the host's API (ESRI.ArcGIS.Carto.IGroupElement): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Carto
{
    public interface IGroupElement
    {
        int ElementCount { get; }
        IEnumElement Elements { get; }
        void DeleteElement(IElement Element);
    }
}
