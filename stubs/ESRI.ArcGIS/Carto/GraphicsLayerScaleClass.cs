// Stand-in for the host's API (ESRI.ArcGIS.Carto.GraphicsLayerScaleClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Carto
{
    public class GraphicsLayerScaleClass : IGraphicsLayerScale
    {
        public double ReferenceScale { get; set; }
        public esriUnits Units { get; set; }
    }
}
