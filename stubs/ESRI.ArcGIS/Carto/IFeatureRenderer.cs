// Stand-in for the host's API (ESRI.ArcGIS.Carto.IFeatureRenderer): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;
namespace ESRI.ArcGIS.Carto
{
    public interface IFeatureRenderer
    {
        void PrepareFilter(IFeatureClass fc, IQueryFilter queryFilter);
        ESRI.ArcGIS.Display.ISymbol get_SymbolByFeature(IFeature Feature);
    }
}
