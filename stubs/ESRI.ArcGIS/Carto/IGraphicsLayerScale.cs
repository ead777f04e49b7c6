// Stand-in for the host's API (ESRI.ArcGIS.Carto.IGraphicsLayerScale): a plain interface written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Carto
{
    public interface IGraphicsLayerScale
    {
        double ReferenceScale { get; set; }
        esriUnits Units { get; set; }
    }
}
