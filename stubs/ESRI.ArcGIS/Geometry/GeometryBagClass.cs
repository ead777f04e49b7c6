// Stand-in for the host's API (ESRI.ArcGIS.Geometry.GeometryBagClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Catalog;

namespace ESRI.ArcGIS.Geometry
{
    public class GeometryBagClass : IGeometryCollection, IGeometry
    {
        public int GeometryCount { get; set; }
        public IndexedProperty<int, IGeometry> Geometry => null;
        public IGeometry get_Geometry(int Index) { return default(IGeometry); }
        public void AddGeometry(IGeometry inGeometry, object before, object after) { }
        public void GeometriesChanged() { }
        public void RemoveGeometries(int Index, int count) { }
        public esriGeometryType GeometryType { get; set; }
        public IEnvelope Envelope { get; set; }
        public bool IsEmpty { get; set; }
        public ISpatialReference SpatialReference { get; set; }
        public esriGeometryDimension Dimension { get; set; }
        public void Project(ISpatialReference newReferenceSystem) { }
        public void SetEmpty() { }

        public void AddGeometry(IGeometry inGeometry, ref object before, ref object after) => AddGeometry(inGeometry, before, after);
    }
}
