// Stand-in for the host's API (ESRI.ArcGIS.Display.ISymbol): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.Display
{
    public interface ISymbol
    {
        esriRasterOpCode ROP2 { get; set; }
        void SetupDC(int hDC, ITransformation Transformation);
        void Draw(IGeometry Geometry);
        void ResetDC();
    }
}
