// Stand-in for the host's API (ESRI.ArcGIS.Display.RgbColorClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.Display
{
    public class RgbColorClass : RgbColor
    {
        public int Blue { get; set; }
        public int Green { get; set; }
        public int Red { get; set; }
        public byte Transparency { get; set; }

        public bool NullColor { get; set; }
        public int RGB { get; set; }
        public bool UseWindowsDithering { get; set; }
    }
}
