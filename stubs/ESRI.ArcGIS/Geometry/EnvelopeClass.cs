// Stand-in for the host's API (ESRI.ArcGIS.Geometry.EnvelopeClass): a plain class written from the suite's calls; no GIS engine. Keeps its bounds.
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geometry
{
    public class EnvelopeClass : IEnvelope, IArea, IZAware, IClone
    {
        public esriGeometryType GeometryType => esriGeometryType.esriGeometryEnvelope;
        public bool IsEmpty => double.IsNaN(XMin) || double.IsNaN(YMin) || double.IsNaN(XMax) || double.IsNaN(YMax);
        public double XMin { get; set; } = double.NaN;
        public double YMin { get; set; } = double.NaN;
        public double XMax { get; set; } = double.NaN;
        public double YMax { get; set; } = double.NaN;
        public double Width { get => XMax - XMin; set => XMax = XMin + value; }
        public double Height { get => YMax - YMin; set => YMax = YMin + value; }
        public void QueryCoords(out double XMin, out double YMin, out double XMax, out double YMax) { XMin = this.XMin; YMin = this.YMin; XMax = this.XMax; YMax = this.YMax; }
        public void PutCoords(double XMin, double YMin, double XMax, double YMax) { this.XMin = XMin; this.YMin = YMin; this.XMax = XMax; this.YMax = YMax; }
        public void SetEmpty() => PutCoords(double.NaN, double.NaN, double.NaN, double.NaN);
        public IClone Clone() => (IClone)MemberwiseClone();
        public double ZMin { get; set; }
        public double ZMax { get; set; }
        public void CenterAt(IPoint p) { }
        public void Union(IEnvelope inEnvelope) { }
        public void Expand(double dx, double dy, bool asRatio) { }
        public IPoint LowerLeft => new PointClass { X = XMin, Y = YMin };
        public IPoint UpperLeft => new PointClass { X = XMin, Y = YMax };
        public IPoint UpperRight => new PointClass { X = XMax, Y = YMax };
        public IEnvelope Envelope { get; set; }
        public ISpatialReference SpatialReference { get; set; }
        public esriGeometryDimension Dimension { get; set; }
        public void Project(ISpatialReference newReferenceSystem) { }
        public IPoint Centroid { get; set; }
        public IPoint LabelPoint { get; set; }
        public bool ZAware { get; set; }
        public bool ZSimple { get; set; }
        public bool IsEqual(IClone other) { return default; }

        public double Area => IsEmpty ? 0 : Width * Height;
        public void QueryCentroid(IPoint Center) { Center.X = (XMin + XMax) / 2; Center.Y = (YMin + YMax) / 2; }
        public void QueryLabelPoint(IPoint LabelPoint) => QueryCentroid(LabelPoint);
        public bool IsIdentical(IClone other) => ReferenceEquals(this, other);
        public void Assign(IClone src) { }

        public void Intersect(IEnvelope inEnvelope) { }
        public void QueryWKSCoords(out WKSEnvelope e) { e = new WKSEnvelope { XMin = XMin, YMin = YMin, XMax = XMax, YMax = YMax }; }
        public void PutWKSCoords(ref WKSEnvelope e) => PutCoords(e.XMin, e.YMin, e.XMax, e.YMax);
        public void SnapToSpatialReference() { }
    }
}
