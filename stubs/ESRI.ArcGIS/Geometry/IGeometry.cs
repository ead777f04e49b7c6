// Stand-in for the host's API (ESRI.ArcGIS.Geometry.IGeometry): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface IGeometry
    {
        esriGeometryType GeometryType { get; }
        IEnvelope Envelope { get; }
        bool IsEmpty { get; }
        ISpatialReference SpatialReference { get; set; }
        esriGeometryDimension Dimension { get; }
        void Project(ISpatialReference newReferenceSystem);
        void SetEmpty();
    }
}
