// Stand-in for the host's API (ESRI.ArcGIS.Geometry.ProjectedCoordinateSystemClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public class ProjectedCoordinateSystemClass : IProjectedCoordinateSystem, ISpatialReferenceInfo
    {
        public ILinearUnit CoordinateUnit { get; set; }
        public IGeographicCoordinateSystem GeographicCoordinateSystem { get; set; }
        public double FalseEasting { get; set; }
        public double FalseNorthing { get; set; }
        public IProjection Projection { get; set; }
        public double StandardParallel1 { get; set; }
        public double get_CentralMeridian(bool inDegrees) { return default(double); }
        public string Name { get; set; }
        public int FactoryCode { get; set; }
        public int SpatialReferenceImpl { get; set; }
        public void GetDomain(out double XMin, out double XMax, out double YMin, out double YMax) { XMin = default(double); XMax = default(double); YMin = default(double); YMax = default(double); }
        public void IsPrecisionEqual(ISpatialReference otherSR, out bool IsPrecisionEqual) { IsPrecisionEqual = default(bool); }
        public string Abbreviation { get; set; }
        public string Alias { get; set; }
        public string Remarks { get; set; }
    }
}
