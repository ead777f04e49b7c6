// Stand-in for the host's API (ESRI.ArcGIS.Display.SimpleLineSymbolClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.Display
{
    public class SimpleLineSymbolClass : ISimpleLineSymbol, ISymbol
    {
        public IColor Color { get; set; }
        public double Width { get; set; }
        public esriRasterOpCode ROP2 { get; set; }
        public esriSimpleLineStyle Style { get; set; }
        public void SetupDC(int hDC, ITransformation Transformation) { }
        public void Draw(IGeometry Geometry) { }
        public void ResetDC() { }
    }
}
