// Stand-in for the host's API (ESRI.ArcGIS.Display.SimpleMarkerSymbolClass): a plain class written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Display
{
    public class SimpleMarkerSymbolClass : ISimpleMarkerSymbol
    {
        public esriRasterOpCode ROP2 { get; set; }
        public IColor Color { get; set; }
        public double Size { get; set; }
        public esriSimpleMarkerStyle Style { get; set; }
        public void SetupDC(int hDC, ESRI.ArcGIS.Geometry.ITransformation Transformation) { }
        public void Draw(ESRI.ArcGIS.Geometry.IGeometry Geometry) { }
        public void ResetDC() { }
    }
}
