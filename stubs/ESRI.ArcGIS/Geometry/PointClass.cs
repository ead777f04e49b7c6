// Stand-in for the host's API (ESRI.ArcGIS.Geometry.PointClass): a plain class written from the suite's calls; no GIS engine. Keeps its coordinates.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geometry
{
    public class PointClass : IPoint, IZAware, IMAware, IClone, ITopologicalOperator
    {
        public esriGeometryType GeometryType => esriGeometryType.esriGeometryPoint;
        public bool IsEmpty => double.IsNaN(X) || double.IsNaN(Y);
        public double X { get; set; } = double.NaN;
        public double Y { get; set; } = double.NaN;
        public void QueryCoords(out double X, out double Y) { X = this.X; Y = this.Y; }
        public void PutCoords(double X, double Y) { this.X = X; this.Y = Y; }
        public void SetEmpty() { X = double.NaN; Y = double.NaN; }
        public IClone Clone() => (IClone)MemberwiseClone();
        public double Z { get; set; }
        public double M { get; set; }
        public IEnvelope Envelope { get; set; }
        public ISpatialReference SpatialReference { get; set; }
        public esriGeometryDimension Dimension { get; set; }
        public void Project(ISpatialReference newReferenceSystem) { }
        public bool ZAware { get; set; }
        public bool ZSimple { get; set; }
        public bool MAware { get; set; }
        public bool IsEqual(IClone other) { return default; }
        public IGeometry Boundary { get; set; }
        public void ConstructUnion(IEnumGeometry geometries) { }
        public IGeometry Intersect(IGeometry other, esriGeometryDimension resultDimension) { return default; }
        public IGeometry Union(IGeometry other) { return default; }
        public void Simplify() { }

        /// <summary>A point outside the envelope becomes empty.</summary>
        public void Clip(IEnvelope clipperEnvelope)
        {
            if (X < clipperEnvelope.XMin || X > clipperEnvelope.XMax || Y < clipperEnvelope.YMin || Y > clipperEnvelope.YMax) SetEmpty();
        }

        public bool IsIdentical(IClone other) { return default(bool); }

        public void Assign(IClone src) { }
    }
}
