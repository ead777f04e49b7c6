/*
 * Computes a Voronoi cell for each indexed site with a sweep line that moves along increasing X,
 * and returns each cell as a list of vertices keyed by the site's group and point index. Build
 * queues the sites and then handles two kinds of event. For a site event, ProcessEventPoint
 * inserts an arc into the beach line, a doubly linked list of BeachArc. For a circle event,
 * ProcessCircleEvent removes an arc that its neighbours squeeze out. CheckCircle schedules circle
 * events and invalidates stale ones. Each VoronoiEdge goes into the edge lists of both sites it
 * separates, and it is clipped to the bounding rectangle as soon as its end is set. Because the
 * rectangle lives in static fields that VoronoiEdge reads, it must be final before the sweep;
 * afterwards SetFinalEdge closes the remaining edges and Build turns each site's edges and visible
 * corners into a polygon sorted by angle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Tools.BuildThiessenPolygons;

namespace IxdaVan {
    /// <summary>
    /// Builds Thiessen (Voronoi) polygons for a set of points with a sweep-line
    /// algorithm. The resulting polygons are clipped to a bounding rectangle.
    /// </summary>
    internal sealed class ThiessenBuilder {
        /// <summary>
        /// The bounds are static so the nested VoronoiEdge can read them while clipping; being
        /// static, they are shared by every ThiessenBuilder instance.
        /// </summary>
        private static double _minX;
        private static double _maxX;
        private static double _minY;
        private static double _maxY;

        /// <summary>
        /// When true, Build enlarges the rectangle by ten percent before the sweep starts.
        /// </summary>
        private bool _optimized;
        private BeachArc _beachLine;
        /// <summary>
        /// Only the first constructor sets this, so only then does Build grow the bounds from the
        /// sites; with the explicit-bounds constructor it stays false and the given rectangle is
        /// used as passed.
        /// </summary>
        private bool _first;
        /// <summary>
        /// Maps each site to every edge of its cell; one edge object appears in the lists of both
        /// sites it separates.
        /// </summary>
        private Dictionary<IndexedPoint, List<VoronoiEdge>> _edges;
        private readonly Point2DToleranceComparer _pointComparer;

        /// <summary>
        /// The main loop compares a circle event's Priority with the next site's X, so both queues
        /// are expected to yield the smallest X first.
        /// </summary>
        private PriorityQueue<IndexedPoint> _events = new PriorityQueue<IndexedPoint>(new IndexedPointComparer());
        private PriorityQueue<CircleEvent> _circleEvents = new PriorityQueue<CircleEvent>(new CircleEventComparer());

        /// <summary>
        /// The bounds start inverted, with min at MaxValue and max at the most negative double, so
        /// the first site in Build sets both min and max.
        /// </summary>
        public ThiessenBuilder(double proximityTolerance, bool optimized = false) {
            _pointComparer = new Point2DToleranceComparer(proximityTolerance);
            _minX = _minY = double.MaxValue;
            _maxX = _maxY = double.MinValue;
            _optimized = optimized;
            _first = true;
            _edges = new Dictionary<IndexedPoint, List<VoronoiEdge>>(new IndexedPointEqualityComparer());
        }

        public ThiessenBuilder(double proximityTolerance, double minx, double miny, double maxx, double maxy, bool optimized = false) {
            _pointComparer = new Point2DToleranceComparer(proximityTolerance);
            _minX = minx;
            _minY = miny;
            _maxX = maxx;
            _maxY = maxy;
            _optimized = optimized;
            _edges = new Dictionary<IndexedPoint, List<VoronoiEdge>>(new IndexedPointEqualityComparer());
        }

        /// <summary>
        /// An empty input gives an empty dictionary; otherwise there is one entry per site.
        /// Cancellation is checked after every queued site and every processed event.
        /// </summary>
        public Dictionary<IntPair, List<Point2D2>> Build(IEnumerable<IndexedPoint> sites, TrackCancelHelper progress) {

            var result = new Dictionary<IntPair, List<Point2D2>>();

            foreach (IndexedPoint site in sites) {
                double x = site.X;
                double y = site.Y;
                if (_first) {
                    if (x < _minX) _minX = x;
                    if (x > _maxX) _maxX = x;
                    if (y < _minY) _minY = y;
                    if (y > _maxY) _maxY = y;
                }
                _events.Enqueue(site);
                progress.VerifyCancellation<UserCancelException>();
            }

            // Returning here also guarantees that _beachLine is non-null for the rest of Build.
            if (_events.Count() == 0) return result;

            // This must run before any edge is ended, because SetEnd clips against the static
            // bounds at once. It also expands bounds given to the second constructor.
            if (_optimized) ExpandBounds();
            // The first site becomes the only arc, and its edge list is registered here; later
            // sites register theirs in ProcessEventPoint, and CreateEdge looks the lists up by
            // site.
            _beachLine = new BeachArc(_events.Dequeue(), null, null);
            _edges.Add(_beachLine.Site, new List<VoronoiEdge>());

            while (!_events.IsEmpty) {
                // A circle event at or before the next site's X is handled first, so on a tie the
                // circle event wins.
                if (!_circleEvents.IsEmpty && _circleEvents.Peek().Priority <= _events.Peek().X) {
                    ProcessCircleEvent();
                } else {
                    ProcessEventPoint();
                }
                progress.VerifyCancellation<UserCancelException>();
            }

            // Once every site is in, the remaining circle events are drained; ProcessCircleEvent
            // skips the invalid ones.
            while (!_circleEvents.IsEmpty) {
                ProcessCircleEvent();
                progress.VerifyCancellation<UserCancelException>();
            }

            // Final step, close the edges that are still open on the beach line
            SetFinalEdge();

            var corners = new List<Point2D2>() { new Point2D2(_minX, _minY), new Point2D2(_minX, _maxY), new Point2D2(_maxX, _minY), new Point2D2(_maxX, _maxY) };

            foreach (var keyVal in _edges) {
                List<VoronoiEdge> lsEdge = keyVal.Value;
                var visibleCorners = new List<Point2D2>();

                // a corner belongs to the polygon when no edge separates it from the site
                foreach (Point2D2 corner in corners) {
                    // Corners are tested against every edge in the site's list, including edges
                    // that clipping marked as not open.
                    var toSite = new VoronoiEdge(corner);
                    toSite.SetEnd(keyVal.Key.Point);
                    if (lsEdge.All(x => !x.Intersects(toSite))) {
                        visibleCorners.Add(corner);
                    }
                }

                // Both ends of every edge kept by clipping are taken, and points within
                // proximityTolerance are merged by Distinct, so a vertex shared by two
                // neighbouring edges appears once.
                List<Point2D2> border = lsEdge.Where(x => x != null && x.IsOpen)
                                              .SelectMany(x => new[] { x.Start, x.End })
                                              .Distinct(_pointComparer)
                                              .Concat(visibleCorners)
                                              .ToList();

                // A Voronoi cell clipped to a rectangle is convex, so the mean of its vertices
                // lies inside it, and sorting by angle around that mean gives the vertex order.
                var center = new Point2D2(border.Sum(x => x.X) / border.Count, border.Sum(x => x.Y) / border.Count);
                border.Sort(new AngleComparer(center, _pointComparer));

                result.Add(new IntPair(keyVal.Key.GroupIndex, keyVal.Key.PointIndex), border);
            }
            return result;
        }

        private void ProcessEventPoint() {
            ProcessEventPoint(_events.Dequeue());
        }

        private void ProcessEventPoint(IndexedPoint p) {
            // Dictionary.Add throws ArgumentException when a site equal under
            // IndexedPointEqualityComparer was already added.
            _edges.Add(p, new List<VoronoiEdge>());

            // Intersect accepts an arc whose breakpoint with Previous is at or below p.Y and whose
            // breakpoint with Next is at or above it, so the first such arc in Next order is the
            // one hit.
            for (BeachArc i = _beachLine; i != null; i = i.Next) {
                Point2D2 breakPoint;
                if (!Intersect(p, i, out breakPoint)) continue;

                if (i.Next != null) {
                    Point2D2 nextPoint;
                    // p does not also hit the next arc, so arc i is split. The copy becomes the
                    // right part and inherits i.Edge, the edge toward the old next arc, while i
                    // keeps the left part.
                    if (!Intersect(p, i.Next, out nextPoint)) {
                        var copy = new BeachArc(i.Site, i, i.Next) { Edge = i.Edge };
                        i.Next.Previous = copy;
                        i.Next = copy;
                    } else {
                        if (i.Edge != null) i.Edge.SetEnd(breakPoint);
                        if (i.Next.Left != null) i.Next.Left.SetEnd(breakPoint);
                    }
                } else {
                    // i is the last arc, so its right part is appended as a copy that carries
                    // i.Edge.
                    i.Next = new BeachArc(i.Site, i, null) { Edge = i.Edge };
                }

                // insert the new arc between i and its copy
                i.Next.Previous = new BeachArc(p, i, i.Next);
                i.Next = i.Next.Previous;
                i = i.Next;

                // Both new edges start at the hit point. Here i.Previous is the left part of the
                // split arc and i.Next is its copy, or the old next arc.
                i.Previous.Edge = i.Left = CreateEdge(breakPoint, i.Previous, i);
                i.Next.Left = i.Edge = CreateEdge(breakPoint, i, i.Next);

                // After a split, the new arc's two neighbours share a site, so Circumscribe gets a
                // equal to c, g comes out as 0, and no event is queued for the new arc; its
                // neighbours may still gain events.
                CheckCircle(i, p.X);
                CheckCircle(i.Previous, p.X);
                CheckCircle(i.Next, p.X);
                return;
            }

            // no arc was hit, append the new arc at the end of the beach line
            BeachArc last = _beachLine;
            while (last.Next != null)
                last = last.Next;
            last.Next = new BeachArc(p, last, null);

            // For two sites that share an X, the bisector is horizontal at their mean Y, so the
            // edge starts at the left border; e.g. sites (0,2) and (0,6) give a start of (_minX,
            // 4).
            var start = new Point2D2(_minX, (last.Next.Site.Y + last.Site.Y) / 2d);
            last.Next.Left = last.Edge = CreateEdge(start, last, last.Next);
        }

        private void ProcessCircleEvent() {
            CircleEvent circle = _circleEvents.Dequeue();
            // CheckCircle invalidates events instead of removing them from the queue, so stale
            // events are dropped here.
            if (!circle.IsValid) return;

            BeachArc arc = circle.Arc;
            // The edge is created before unlinking, while arc.Previous and arc.Next still name the
            // neighbours; CreateEdge skips a null side.
            VoronoiEdge edge = CreateEdge(circle.Center, arc.Previous, arc.Next);

            // Remove from the beach
            if (arc.Previous != null) {
                arc.Previous.Next = arc.Next;
                arc.Previous.Edge = edge;
            }
            if (arc.Next != null) {
                arc.Next.Previous = arc.Previous;
                arc.Next.Left = edge;
            }

            if (arc.Left != null) arc.Left.SetEnd(circle.Center);
            if (arc.Edge != null) arc.Edge.SetEnd(circle.Center);

            // The neighbours now border each other, so their circle events are recomputed with the
            // sweep at this event's X.
            if (arc.Previous != null) CheckCircle(arc.Previous, circle.Priority);
            if (arc.Next != null) CheckCircle(arc.Next, circle.Priority);
        }

        private void CheckCircle(BeachArc i, double sweepLine) {
            // A pending event at or ahead of the sweep is invalidated; one with a lower priority
            // is only unlinked. A new event is queued only when i has both neighbours,
            // Circumscribe accepts the three sites, and the circle's rightmost X is not behind the
            // sweep.
            if (i.PendingEvent != null && i.PendingEvent.Priority >= sweepLine) {
                i.PendingEvent.IsValid = false;
            }
            i.PendingEvent = null;

            if (i.Previous == null || i.Next == null) {
                return;
            }

            double priority;
            Point2D2 circumcenter;
            if (!Circumscribe(i.Previous.Site, i.Site, i.Next.Site, out priority, out circumcenter)) {
                return;
            }

            if (priority >= sweepLine) {
                i.PendingEvent = new CircleEvent(priority, circumcenter, i);
                _circleEvents.Enqueue(i.PendingEvent);
            }
        }

        /// <summary>
        /// Checks whether the parabola of the new site hits the given arc.
        /// </summary>
        /// <param name="p">New site</param>
        /// <param name="a">Arc to compare with the site</param>
        /// <param name="result">Point where the parabola of the site hits the arc</param>
        private bool Intersect(IndexedPoint p, BeachArc a, out Point2D2 result) {
            result = default(Point2D2);
            // With equal X the x formula below would divide by zero, so the arc is treated as not
            // hit.
            if (a.Site.X == p.X) return false;

            Point2D2 upper = default(Point2D2);
            Point2D2 lower = default(Point2D2);
            // upper and lower are the arc's breakpoints with its neighbours at sweep p.X; an end
            // arc has no bound on its open side.
            if (a.Previous != null) upper = ParabolaIntersection(a.Previous.Site, a.Site, p.X);
            if (a.Next != null) lower = ParabolaIntersection(a.Site, a.Next.Site, p.X);

            // These tests run in decimal; Convert.ToDecimal throws OverflowException for NaN,
            // infinity or values outside the decimal range.
            if (a.Previous != null && !(Convert.ToDecimal(upper.Y) <= Convert.ToDecimal(p.Y))) return false;
            if (a.Next != null && !(Convert.ToDecimal(p.Y) <= Convert.ToDecimal(lower.Y))) return false;

            decimal y = Convert.ToDecimal(p.Y);
            decimal arcX = Convert.ToDecimal(a.Site.X);
            decimal arcY = Convert.ToDecimal(a.Site.Y);
            decimal sweep = Convert.ToDecimal(p.X);
            // x is the point at height p.Y that is as far from the arc's site as from the sweep
            // line. E.g. site (0,0) and p (2,1) give x = (0 + 1 - 4) / (0 - 4) = 0.75, and
            // (0.75,1) lies 1.25 from both.
            decimal x = (arcX * arcX + (arcY - y) * (arcY - y) - sweep * sweep) / (2m * arcX - 2m * sweep);

            result = new Point2D2(Convert.ToDouble(x), Convert.ToDouble(y));
            return true;
        }

        /// <summary>
        /// Point where the parabolas of two sites meet for the given sweep line.
        /// </summary>
        private Point2D2 ParabolaIntersection(IndexedPoint p0, IndexedPoint p1, double sweepLine) {
            // p is the site whose parabola gives x once y is known. It switches to p1 when p0 lies
            // on the sweep line, because p0's x formula would then divide by zero.
            IndexedPoint p = p0;
            decimal x0 = Convert.ToDecimal(p0.X);
            decimal x1 = Convert.ToDecimal(p1.X);
            decimal y0 = Convert.ToDecimal(p0.Y);
            decimal y1 = Convert.ToDecimal(p1.Y);
            decimal l = Convert.ToDecimal(sweepLine);
            decimal y;

            // With equal X the parabolas differ only by a shift in Y, so they meet at the mean Y;
            // e.g. sites (0,0) and (0,2) with sweep 1 meet at (0,1).
            if (x0 == x1) {
                y = (y0 + y1) / 2m;
            } else if (x1 == l) {
                y = y1;
            } else if (x0 == l) {
                y = y0;
                p = p1;
            } else {
                // Otherwise, equating x = (y² - 2y·yi + yi² + xi² - l²)/zi for both sites gives
                // a·y² + b·y + c = 0, and the root with the minus sign is taken. A negative
                // discriminant makes Math.Sqrt return NaN, which Convert.ToDecimal rejects with
                // OverflowException.
                decimal z0 = 2m * (x0 - l);
                decimal z1 = 2m * (x1 - l);
                decimal a = 1m / z0 - 1m / z1;
                decimal b = -2m * (y0 / z0 - y1 / z1);
                decimal c = (y0 * y0 + x0 * x0 - l * l) / z0 - (y1 * y1 + x1 * x1 - l * l) / z1;
                decimal root = Convert.ToDecimal(Math.Sqrt(Convert.ToDouble(b * b - 4m * a * c)));
                y = (-b - root) / (2m * a);
            }

            decimal px = Convert.ToDecimal(p.X);
            decimal py = Convert.ToDecimal(p.Y);
            return new Point2D2(Convert.ToDouble((px * px + (py - y) * (py - y) - l * l) / (2m * px - 2m * l)), Convert.ToDouble(y));
        }

        /// <summary>
        /// Circle through three sites. Returns false when the sites do not
        /// turn clockwise or are collinear.
        /// </summary>
        /// <param name="rightmostX">X coordinate of the rightmost point of the circle</param>
        /// <param name="center">Center of the circle</param>
        private bool Circumscribe(IndexedPoint a, IndexedPoint b, IndexedPoint c, out double rightmostX, out Point2D2 center) {
            rightmostX = 0d;
            center = default(Point2D2);

            decimal ax = Convert.ToDecimal(a.X);
            decimal bx = Convert.ToDecimal(b.X);
            decimal cx = Convert.ToDecimal(c.X);
            decimal ay = Convert.ToDecimal(a.Y);
            decimal by = Convert.ToDecimal(b.Y);
            decimal cy = Convert.ToDecimal(c.Y);

            // A positive cross product of (b - a) and (c - a) is a counter-clockwise turn with Y
            // up, and such triples are rejected.
            if ((bx - ax) * (cy - ay) - (cx - ax) * (by - ay) > 0m) return false;

            decimal dx1 = bx - ax;
            decimal dy1 = by - ay;
            decimal dx2 = cx - ax;
            decimal dy2 = cy - ay;
            // e = |b|² - |a|² and f = |c|² - |a|², and g is twice the same cross product, so g is
            // 0 exactly when the sites are collinear; Cramer's rule then gives the center.
            decimal e = dx1 * (ax + bx) + dy1 * (ay + by);
            decimal f = dx2 * (ax + cx) + dy2 * (ay + cy);
            decimal g = 2m * (dx1 * (cy - by) - dy1 * (cx - bx));

            if (g == 0m) return false;

            decimal centerX = (dy2 * e - dy1 * f) / g;
            decimal centerY = (dx1 * f - dx2 * e) / g;

            center = new Point2D2(Convert.ToDouble(centerX), Convert.ToDouble(centerY));
            // E.g. a=(0,0), b=(1,1), c=(2,0) give cross -2, e=2, f=4 and g=-4, so the center is
            // (1,0) with radius 1; rightmostX is 2, the sweep X at which the arc vanishes.
            rightmostX = Convert.ToDouble(centerX) + Math.Sqrt(Convert.ToDouble((ax - centerX) * (ax - centerX) + (ay - centerY) * (ay - centerY)));
            return true;
        }

        /// <summary>
        /// The edge is added to both neighbouring sites' lists. The indexer throws
        /// KeyNotFoundException for a site not yet registered, which is why each site is added
        /// before its edges are created.
        /// </summary>
        private VoronoiEdge CreateEdge(Point2D2 start, BeachArc left, BeachArc right) {
            var edge = new VoronoiEdge(start);
            if (left != null) {
                _edges[left.Site].Add(edge);
            }
            if (right != null) {
                _edges[right.Site].Add(edge);
            }
            return edge;
        }

        private void SetFinalEdge() {
            // The sweep is placed far beyond the data; e.g. X in 0..10 and Y in 0..5 give far = 10
            // + 10 + 5 = 25.
            double far = Math.Abs(_maxX) + (_maxX - _minX) + (_maxY - _minY);
            // Only each arc's right edge is ended, so the last arc is skipped; SetEnd ignores
            // edges that are already ended, and clipping trims the far ends to the rectangle.
            for (BeachArc i = _beachLine; i.Next != null; i = i.Next) {
                if (i.Edge != null) {
                    i.Edge.SetEnd(ParabolaIntersection(i.Site, i.Next.Site, far));
                }
            }
        }

        /// <summary>
        /// Enlarges the bounding rectangle by ten percent around its center.
        /// </summary>
        private void ExpandBounds() {
            // E.g. X from 0 to 10 gives center 5 and a new range of -0.5 to 10.5.
            double centerX = (_maxX + _minX) / 2d;
            double centerY = (_maxY + _minY) / 2d;
            _minX = centerX - (_maxX - centerX) * 1.1;
            _maxX = centerX + (_maxX - centerX) * 1.1;
            _minY = centerY - (_maxY - centerY) * 1.1;
            _maxY = centerY + (_maxY - centerY) * 1.1;
        }

        /// <summary>
        /// Marks the sweep X, Priority, at which Arc shrinks to nothing at Center; CheckCircle
        /// clears IsValid instead of removing the event from the queue.
        /// </summary>
        private class CircleEvent {
            public double Priority;
            public bool IsValid;
            public Point2D2 Center;
            public BeachArc Arc;

            public CircleEvent(double priority, Point2D2 center, BeachArc arc) {
                Priority = priority;
                Center = center;
                Arc = arc;
                IsValid = true;
            }
        }

        private class CircleEventComparer : IComparer<CircleEvent> {
            public int Compare(CircleEvent x, CircleEvent y) {
                return x.Priority.CompareTo(y.Priority);
            }
        }

        /// <summary>
        /// A node of the beach line's doubly linked list. Left is the edge shared with Previous,
        /// Edge is the one shared with Next, and PendingEvent is the circle event that would remove
        /// this arc.
        /// </summary>
        private class BeachArc {
            public IndexedPoint Site;
            public BeachArc Previous;
            public BeachArc Next;
            public CircleEvent PendingEvent;
            public VoronoiEdge Left;
            public VoronoiEdge Edge;

            public BeachArc(IndexedPoint site, BeachArc previous = null, BeachArc next = null) {
                Site = site;
                Previous = previous;
                Next = next;
                PendingEvent = null;
                Left = null;
                Edge = null;
            }
        }

        private class VoronoiEdge {
            /// <summary>
            /// These bits are the Cohen–Sutherland out codes for the sides of the bounding
            /// rectangle.
            /// </summary>
            private const byte OutLeft = 1;
            private const byte OutRight = 2;
            private const byte OutBottom = 4;
            private const byte OutTop = 8;

            public Point2D2 Start;
            public Point2D2 End;
            /// <summary>
            /// _finished makes SetEnd act only once; later calls keep the first end and the first
            /// clipping.
            /// </summary>
            private bool _finished;

            /// <summary>
            /// IsOpen turns false only when clipping finds the whole segment outside the rectangle,
            /// and Build keeps just the edges where it is still true.
            /// </summary>
            public bool IsOpen { get; private set; }

            public VoronoiEdge(Point2D2 start) {
                Start = start;
                End = default(Point2D2);
                _finished = false;
                IsOpen = true;
            }

            public void SetEnd(Point2D2 end) {
                if (_finished) return;
                End = end;
                _finished = true;
                ClipToBounds();
            }

            /// <summary>
            /// A Y below _minY counts as bottom, so the rectangle is read with Y growing upward; a
            /// point exactly on a border gets code 0.
            /// </summary>
            private static byte GetOutCode(double x, double y) {
                byte code = 0;
                if (x < _minX) {
                    code |= OutLeft;
                } else if (x > _maxX) {
                    code |= OutRight;
                }
                if (y < _minY) {
                    code |= OutBottom;
                } else if (y > _maxY) {
                    code |= OutTop;
                }
                return code;
            }

            /// <summary>
            /// Clips the edge to the bounding rectangle. An edge lying outside
            /// the rectangle is marked as not open.
            /// </summary>
            public void ClipToBounds() {
                // Each pass moves an outside endpoint onto the border its out code names and
                // recomputes its code, until both ends are inside or both lie beyond one border.
                // E.g. with bounds 0..10, (-5,5)-(5,5) moves its start to (0,5) and is accepted.
                double x0 = Start.X;
                double y0 = Start.Y;
                double x1 = End.X;
                double y1 = End.Y;
                var bounds = new Quadruple<double, double, double, double>(_maxY, _minX, _maxX, _minY);
                byte code0 = GetOutCode(x0, y0);
                byte code1 = GetOutCode(x1, y1);
                bool accept = false;

                while (true) {
                    if ((code0 | code1) == 0) {
                        accept = true;
                        break;
                    }
                    // Both endpoints lie beyond the same border, so no part of the segment is
                    // inside.
                    if ((code0 & code1) != 0) {
                        break;
                    }

                    byte outCode = code0 != 0 ? code0 : code1;
                    double x, y;
                    if ((outCode & OutTop) != 0) {
                        x = x0 + (x1 - x0) * (bounds.Top - y0) / (y1 - y0);
                        y = bounds.Top;
                    } else if ((outCode & OutBottom) != 0) {
                        x = x0 + (x1 - x0) * (bounds.Bottom - y0) / (y1 - y0);
                        y = bounds.Bottom;
                    } else if ((outCode & OutRight) != 0) {
                        y = y0 + (y1 - y0) * (bounds.Right - x0) / (x1 - x0);
                        x = bounds.Right;
                    } else if ((outCode & OutLeft) != 0) {
                        y = y0 + (y1 - y0) * (bounds.Left - x0) / (x1 - x0);
                        x = bounds.Left;
                    } else {
                        x = double.NaN;
                        y = double.NaN;
                    }

                    // outCode comes from code0 whenever code0 is nonzero, so the start point is
                    // moved first and the end point only once the start is inside.
                    if (outCode == code0) {
                        x0 = x;
                        y0 = y;
                        code0 = GetOutCode(x0, y0);
                    } else {
                        x1 = x;
                        y1 = y;
                        code1 = GetOutCode(x1, y1);
                    }
                }

                if (accept) {
                    Start = new Point2D2(x0, y0);
                    End = new Point2D2(x1, y1);
                    return;
                }
                // A rejected edge keeps its unclipped Start and End.
                IsOpen = false;
            }

            public bool Intersects(VoronoiEdge other) {
                return SegmentsIntersect(Start, End, other.Start, other.End);
            }

            private static bool SegmentsIntersect(Point2D2 a, Point2D2 b, Point2D2 c, Point2D2 d) {
                // sideA and sideB are the signed values of A and B against line CD, and sideC and
                // sideD those of C and D against line AB. A zero-length CD never counts as
                // crossed.
                var dirAB = new Point2D2(b.X - a.X, b.Y - a.Y);
                var dirCD = new Point2D2(d.X - c.X, d.Y - c.Y);

                if (dirCD.X == 0d && dirCD.Y == 0d) return false;

                double a1 = -dirAB.Y;
                double b1 = dirAB.X;
                double c1 = -(a1 * a.X + b1 * a.Y);
                double a2 = -dirCD.Y;
                double b2 = dirCD.X;
                double c2 = -(a2 * c.X + b2 * c.Y);

                double sideA = a2 * a.X + b2 * a.Y + c2;
                double sideB = a2 * b.X + b2 * b.Y + c2;
                double sideC = a1 * c.X + b1 * c.Y + c1;
                double sideD = a1 * d.X + b1 * d.Y + c1;

                // An endpoint of AB lies on line CD. t is where CD meets line AB as a fraction of
                // CD, and it counts as a hit within CD, ends included.
                if (sideA == 0d || sideB == 0d) {
                    double t = sideC / (sideC - sideD);
                    return t >= 0d && t <= 1d;
                }
                if (sideC == 0d || sideD == 0d) {
                    double t = sideA / (sideA - sideB);
                    return t >= 0d && t <= 1d;
                }
                // Otherwise only a strict crossing counts: each segment's endpoints must lie on
                // opposite sides of the other's line.
                return sideA * sideB < 0d && sideC * sideD < 0d;
            }

            public override string ToString() {
                // Start and End are the two format arguments; the format string comes from
                // StringLookup.
                return string.Format(StringLookup.Decrypt("", 59412), Start, End);
            }
        }

        /// <summary>
        /// Orders points by their angle around a center point.
        /// </summary>
        private sealed class AngleComparer : IComparer<Point2D2> {
            private Point2D2 _center;
            private Point2DToleranceComparer _comparer;

            public AngleComparer(Point2D2 center, Point2DToleranceComparer comparer) {
                _center = center;
                _comparer = comparer;
            }

            public int Compare(Point2D2 x, Point2D2 y) {
                // The hash check runs first, so points that are equal within tolerance but have
                // different hashes are still ordered by angle.
                if (x.GetHashCode() == y.GetHashCode() && _comparer.Equals(x, y)) {
                    return 0;
                }
                return IsAfter(x, y) ? 1 : -1;
            }

            private bool IsAfter(Point2D2 a, Point2D2 b) {
                // Points are ordered clockwise with Y up, starting at the negative X axis. The
                // upper half, X axis included, comes before the lower half, and the center itself
                // comes first. E.g. around (0,0): (-1,0), (0,1), (1,0), (0,-1).
                double dyA = a.Y - _center.Y;
                double dyB = b.Y - _center.Y;
                double dxA = a.X - _center.X;
                double dxB = b.X - _center.X;

                if (dyA >= 0d && dyB < 0d) return false;
                if (dyA < 0d && dyB >= 0d) return true;

                if (dyA == 0d && dxA == 0d) return false;
                if (dyB == 0d && dxB == 0d) return true;
                if (dyA == 0d && dyB == 0d) return dxA > dxB;
                if (dyB == 0d) return dxB < 0d;
                if (dyA == 0d) return dxA > 0d;

                // The two points lie in the same direction from the center, and the farther one
                // comes first.
                if (dxA / dyA == dxB / dyB) {
                    return dxA * dxA + dyA * dyA < dxB * dxB + dyB * dyB;
                }
                // Within one half, dx/dy rises steadily as the angle turns clockwise, so the
                // larger ratio comes later.
                return dxA / dyA > dxB / dyB;
            }
        }
    }
}
