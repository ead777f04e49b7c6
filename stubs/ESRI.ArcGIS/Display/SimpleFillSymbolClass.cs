// Stand-in for the host's API (ESRI.ArcGIS.Display.SimpleFillSymbolClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.Display
{
    public class SimpleFillSymbolClass : ISimpleFillSymbol, ISymbol
    {
        public IColor Color { get; set; }
        public ILineSymbol Outline { get; set; }
        public esriRasterOpCode ROP2 { get; set; }
        public esriSimpleFillStyle Style { get; set; }
        public void SetupDC(int hDC, ITransformation Transformation) { }
        public void Draw(IGeometry Geometry) { }
        public void ResetDC() { }
    }
}
