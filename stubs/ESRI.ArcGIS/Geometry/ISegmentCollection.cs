// Stand-in for the host's API (ESRI.ArcGIS.Geometry.ISegmentCollection): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public interface ISegmentCollection
    {
        int SegmentCount { get; }
        IndexedProperty<int, ISegment> Segment { get; }
        void SetRectangle(IEnvelope inEnvelope);
        void HasNonLinearSegments(ref bool nonLinearSegments);
        void AddSegment(ISegment inSegment, ref object before, ref object after);
    }
}
