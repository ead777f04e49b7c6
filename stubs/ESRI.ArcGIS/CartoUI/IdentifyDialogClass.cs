// Stand-in for the host's API (ESRI.ArcGIS.CartoUI.IdentifyDialogClass): a plain class written from the suite's calls; no GIS engine.
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
namespace ESRI.ArcGIS.CartoUI
{
    public class IdentifyDialogClass
    {
        public IMap Map { get; set; }
        public IBasicMap BasicMap { get; set; }
        public IScreenDisplay Display { get; set; }
        public int FlashEffect { get; set; }
        public void ClearLayers() { }
        public void AddLayerIdentifyObject(ILayer layer, IFeature feature, IPoint location) { }
        public void AddTableIdentifyOID(ITable table, ITable displayTable, int oid) { }
        public void Show() { }
    }
}
