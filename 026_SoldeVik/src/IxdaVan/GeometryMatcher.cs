/*
 * Finds the closest pair of points between two multi-part geometries with a branch-and-bound
 * search. The constructor splits each geometry's flat segment array into per-part slices and
 * copies each part's vertices into Point2D arrays. SearchBestPair takes every pairing of a first
 * part with a second part, seeds the shared pairs list with the two whole-part index ranges, and
 * runs MatchParts. MatchParts keeps splitting range pairs, and keeps their sub-ranges only as a
 * rectangle distance lower bound. When one range is down to a single segment, it measures that
 * segment geodesically against every segment in the other range.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Algorithms.ArcGIS;
using SoldeVik.Algorithms.Core;

namespace IxdaVan
{
  internal class GeometryMatcher
  {
    /// <summary>
    /// Vertex coordinates per part, as read from the geometry; a Box's Begin and End index into
    /// these arrays.
    /// </summary>
    private readonly List<Point2D[]> firstPoints;
    private readonly List<Point2D[]> secondPoints;
    private readonly List<ISegment[]> firstSegments;
    private readonly List<ISegment[]> secondSegments;
    private readonly int firstPartCount;
    private readonly int secondPartCount;
    private readonly EllipsoidGeodesic geodesic;
    private readonly IProjectedCoordinateSystem projection;
    /// <summary>
    /// Shared work list of range pairs: SearchBestPair seeds it, MatchParts drains it, and
    /// SplitPair and AddPair refill it, so MatchParts called on an empty list returns
    /// double.MaxValue.
    /// </summary>
    private List<BoxPair> pairs;
    private BoxDistanceComparer comparer;

    public GeometryMatcher(EllipsoidGeodesic geodesic, IProjectedCoordinateSystem projection,
      ISpatialReference spatialReference, IGeometry firstGeometry, IGeometry secondGeometry,
      ISegment[] firstSegmentArray,
      ISegment[] secondSegmentArray)
    {
      pairs         = new List<BoxPair>(100);
      comparer      = new BoxDistanceComparer();
      this.geodesic = geodesic;
      this.projection = projection;
      var firstCollection  = firstGeometry as IGeometryCollection;
      var secondCollection = secondGeometry as IGeometryCollection;
      firstPartCount  = firstCollection.GeometryCount;
      secondPartCount = secondCollection.GeometryCount;
      firstSegments   = new List<ISegment[]>(firstPartCount);
      secondSegments  = new List<ISegment[]>(secondPartCount);
      firstPoints     = new List<Point2D[]>(firstPartCount);
      secondPoints    = new List<Point2D[]>(secondPartCount);

      // The segment arrays hold every part's segments back to back, so each part takes the next
      // SegmentCount entries: with parts of 3 and 2 segments, part 0 gets indices 0 to 2 and part
      // 1 gets 3 to 4. If the array is shorter than the total, Array.Copy throws.
      var offset = 0;
      for (var part = 0; part < firstPartCount; part++)
      {
        var segmentCount = (firstCollection.get_Geometry(part) as ISegmentCollection).SegmentCount;
        var segments     = new ISegment[segmentCount];
        Array.Copy(firstSegmentArray, offset, segments, 0, segmentCount);
        offset += segmentCount;
        firstSegments.Add(segments);
      }

      offset = 0;
      for (var part = 0; part < secondPartCount; part++)
      {
        var segmentCount = (secondCollection.get_Geometry(part) as ISegmentCollection).SegmentCount;
        var segments     = new ISegment[segmentCount];
        Array.Copy(secondSegmentArray, offset, segments, 0, segmentCount);
        offset += segmentCount;
        secondSegments.Add(segments);
      }

      for (var part = 0; part < firstPartCount; part++)
      {
        var pointCollection = firstCollection.get_Geometry(part) as IPointCollection;
        var pointCount      = pointCollection.PointCount;
        var points          = new Point2D[pointCount];
        for (var index = 0; index < pointCount; index++)
        {
          pointCollection.get_Point(index).QueryCoords(out var x, out var y);
          points[index] = new Point2D {X = x, Y = y};
        }

        firstPoints.Add(points);
      }

      for (var part = 0; part < secondPartCount; part++)
      {
        var pointCollection = secondCollection.get_Geometry(part) as IPointCollection;
        var pointCount      = pointCollection.PointCount;
        var points          = new Point2D[pointCount];
        for (var index = 0; index < pointCount; index++)
        {
          pointCollection.get_Point(index).QueryCoords(out var x, out var y);
          points[index] = new Point2D {X = x, Y = y};
        }

        secondPoints.Add(points);
      }
    }

    public double SearchBestPair(ref XtWKSPoint firstPoint, ref XtWKSPoint secondPoint)
    {
      // The best distance so far stays double.MaxValue when either geometry has no parts, and then
      // the ref points are left unchanged.
      var minDistance = double.MaxValue;
      for (var firstPart = 0; firstPart < firstPartCount; firstPart++)
      {
        for (var secondPart = 0; secondPart < secondPartCount; secondPart++)
        {
          // Anything left from the previous part pairing is cleared, so each MatchParts run starts
          // from a single pair covering both parts' full vertex ranges.
          pairs.Clear();
          var firstExtent = XtUtils.GetExtent(firstPoints[firstPart], 0, firstPoints[firstPart].Length - 1);
          var secondExtent = XtUtils.GetExtent(secondPoints[secondPart], 0, secondPoints[secondPart].Length - 1);
          var firstBox = new Box {Begin = 0, End = firstPoints[firstPart].Length - 1};
          var secondBox = new Box {Begin = 0, End = secondPoints[secondPart].Length - 1};
          pairs.Add(new BoxPair
          {
            FirstBox  = firstBox,
            SecondBox = secondBox,
            Distance  = GetRectangleDistance(firstExtent, secondExtent)
          });

          // Each part pairing writes to its own locals so that the caller's points change only
          // when this pairing beats every earlier one.
          var partFirstPoint  = default(XtWKSPoint);
          var partSecondPoint = default(XtWKSPoint);
          var distance        = MatchParts(firstPart, secondPart, ref partFirstPoint, ref partSecondPoint);
          if (distance < minDistance)
          {
            minDistance = distance;
            firstPoint  = partFirstPoint;
            secondPoint = partSecondPoint;
          }
        }
      }

      return minDistance;
    }

    public double MatchParts(int firstPart, int secondPart, ref XtWKSPoint firstPoint,
      ref XtWKSPoint secondPoint)
    {
      // Pairs are taken from the front of the list; once a pair's rectangle distance exceeds the
      // best segment distance found, the loop stops and leaves the rest of the list in place.
      var minDistance = double.MaxValue;
      while (pairs.Count > 0)
      {
        var pair = pairs[0];
        pairs.RemoveAt(0);
        if (pair.Distance > minDistance)
        {
          break;
        }

        // A one-length range is measured directly against every segment of the other range; only
        // when neither range is down to one length does the pair get split.
        if (pair.FirstBox.Length == 1)
        {
          var segmentIndex = pair.FirstBox.Begin;
          var distance = GetSegmentToBoxDistance(firstSegments[firstPart][segmentIndex], pair.SecondBox,
            secondSegments[secondPart], ref firstPoint, ref secondPoint);
          if (distance < minDistance)
          {
            minDistance = distance;
          }
        }
        else if (pair.SecondBox.Length == 1)
        {
          var segmentIndex = pair.SecondBox.Begin;
          var distance = GetSegmentToBoxDistance(secondSegments[secondPart][segmentIndex], pair.FirstBox,
            firstSegments[firstPart], ref firstPoint, ref secondPoint);
          if (distance < minDistance)
          {
            minDistance = distance;
          }
        }
        else
        {
          SplitPair(pair, firstPart, secondPart);
        }
      }

      return minDistance;
    }

    /// <summary>
    /// Each pair is replaced by the four combinations of halves; the list is then re-sorted with
    /// the comparer, so the next pair MatchParts takes is chosen by that order.
    /// </summary>
    private void SplitPair(BoxPair pair, int firstPart, int secondPart)
    {
      var firstHalves  = GeometryDistanceFinder.SplitBox(pair.FirstBox);
      var secondHalves = GeometryDistanceFinder.SplitBox(pair.SecondBox);
      AddPair(firstHalves.Item1, secondHalves.Item1, firstPart, secondPart);
      AddPair(firstHalves.Item1, secondHalves.Item2, firstPart, secondPart);
      AddPair(firstHalves.Item2, secondHalves.Item1, firstPart, secondPart);
      AddPair(firstHalves.Item2, secondHalves.Item2, firstPart, secondPart);
      pairs.Sort(comparer);
    }

    /// <summary>
    /// The extent covers the vertices from Begin to End inclusive, so it bounds every segment that
    /// starts inside the range.
    /// </summary>
    private void AddPair(Box firstBox, Box secondBox, int firstPart, int secondPart)
    {
      var firstExtent  = XtUtils.GetExtent(firstPoints[firstPart], firstBox.Begin, firstBox.End);
      var secondExtent = XtUtils.GetExtent(secondPoints[secondPart], secondBox.Begin, secondBox.End);
      var distance     = GetRectangleDistance(firstExtent, secondExtent);
      pairs.Add(new BoxPair
      {
        FirstBox  = firstBox,
        SecondBox = secondBox,
        Distance  = distance
      });
    }

    /// <summary>
    /// Gives a distance between two extents, measured between a point on each, and 0 when they
    /// intersect. For first X 0 to 1, Y 0 to 1 and second X 3 to 4, Y 5 to 6: XMax 1 &lt; XMin 3
    /// gives X values 1 and 3. YMax 1 &lt; YMin 5 then gives Y values 1 and 5, so the corners (1,1)
    /// and (3,5) are measured.
    /// </summary>
    private double GetRectangleDistance(XtRectangle first, XtRectangle second)
    {
      if (XtRectangle.Intersect(first, second))
      {
        return 0d;
      }

      var firstPoint  = default(WKSPoint);
      var secondPoint = default(WKSPoint);
      double middle;
      if (first.XMax < second.XMin)
      {
        firstPoint.X  = first.XMax;
        secondPoint.X = second.XMin;
        // When the extents overlap in Y, both points share the first extent's Y midpoint, so the
        // measured gap is purely horizontal.
        secondPoint.Y = middle = (first.YMax + first.YMin) / 2d;
        firstPoint.Y  = middle;
        if (first.YMax < second.YMin)
        {
          firstPoint.Y  = first.YMax;
          secondPoint.Y = second.YMin;
        }
        else if (first.YMin > second.YMax)
        {
          firstPoint.Y  = first.YMin;
          secondPoint.Y = second.YMax;
        }
      }
      else if (first.XMin > second.XMax)
      {
        firstPoint.X  = first.XMin;
        secondPoint.X = second.XMax;
        secondPoint.Y = middle = (first.YMax + first.YMin) / 2d;
        firstPoint.Y  = middle;
        if (first.YMax < second.YMin)
        {
          firstPoint.Y  = first.YMax;
          secondPoint.Y = second.YMin;
        }
        else if (first.YMin > second.YMax)
        {
          firstPoint.Y  = first.YMin;
          secondPoint.Y = second.YMax;
        }
      }
      else
      {
        // In this branch the extents overlap in X, so both points share the first extent's X
        // midpoint and only the Y values differ.
        if (first.YMax < second.YMin)
        {
          secondPoint.X = middle = (first.XMax + first.XMin) / 2d;
          firstPoint.X  = middle;
          firstPoint.Y  = second.YMin;
          secondPoint.Y = first.YMax;
        }
        else if (first.YMin > second.YMax)
        {
          secondPoint.X = middle = (first.XMax + first.XMin) / 2d;
          firstPoint.X  = middle;
          firstPoint.Y  = first.YMin;
          secondPoint.Y = second.YMax;
        }
      }

      // The extents are in the geometry's coordinates; with a projection the points are first
      // converted back through Inverse before the geodesic distance is taken.
      if (projection != null)
      {
        projection.Inverse(1, ref firstPoint);
        projection.Inverse(1, ref secondPoint);
      }

      return geodesic.PointDistance(GeometryHelper.WksPointToXtPoint(firstPoint),
        GeometryHelper.WksPointToXtPoint(secondPoint));
    }

    /// <summary>
    /// Returns the smallest geodesic distance from the segment to the box's segments, which run
    /// from Begin to End - 1 because a vertex range of Begin to End spans End - Begin segments.
    /// </summary>
    private double GetSegmentToBoxDistance(ISegment segment, Box box, ISegment[] segments,
      ref XtWKSPoint segmentPoint, ref XtWKSPoint boxPoint)
    {
      var minDistance = double.MaxValue;
      segment.QueryWKSFromPoint(out var fromPoint);
      segment.QueryWKSToPoint(out var toPoint);
      // The segment's own endpoints are converted once, outside the loop, since they are the same
      // for every comparison.
      if (projection != null)
      {
        projection.Inverse(1, ref fromPoint);
        projection.Inverse(1, ref toPoint);
      }

      var nearestOnSegment = default(XtWKSPoint);
      var nearestOnOther   = default(XtWKSPoint);
      for (var index = box.Begin; index < box.End; index++)
      {
        segments[index].QueryWKSFromPoint(out var otherFrom);
        segments[index].QueryWKSToPoint(out var otherTo);
        if (projection != null)
        {
          projection.Inverse(1, ref otherFrom);
          projection.Inverse(1, ref otherTo);
        }

        var distance = geodesic.SegmentToSegmentDistance(segment, segments[index],
          GeometryHelper.WksPointToXtPoint(fromPoint), GeometryHelper.WksPointToXtPoint(toPoint),
          GeometryHelper.WksPointToXtPoint(otherFrom), GeometryHelper.WksPointToXtPoint(otherTo),
          ref nearestOnSegment, ref nearestOnOther);
        // The ref points are updated only when this call finds a closer segment than its own
        // earlier candidates.
        if (minDistance > distance)
        {
          minDistance  = distance;
          segmentPoint = nearestOnSegment;
          boxPoint     = nearestOnOther;
        }
      }

      return minDistance;
    }
  }
}
