/*
 * Wraps a circular arc and measures how far it is from other segments. It keeps the arc's center
 * and end points as XtWKSPoint values taken once in the constructor. Distance and closest-point
 * queries dispatch on the other geometry's type. Circular-arc and Bézier cases build candidate
 * point pairs and keep the nearest. Angle helpers (GetRelation, NormalizeAngle, AngleParameter,
 * PointParameter) place a point within the arc's sweep. IntersectWithSegment uses them, plus
 * GetTangentSegment, to intersect the arc and optionally its tangent extensions with a segment.
 */
using System;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Algorithms.Core;

namespace IxdaVan
{
	// Circular arc
	internal class ArcShape
	{
		/// <summary>
		/// Cached at construction and never refreshed. When the arc reports no center point, only
		/// center.X is set to NaN, and later methods test center.IsEmpty() before using it.
		/// </summary>
		ICircularArc	arc;
		XtWKSPoint		center, fromPoint, toPoint;
		/// <summary>
		/// The cast to ICircularArc fails with an InvalidCastException for any geometry that does
		/// not expose that interface.
		/// </summary>
		public ArcShape( IGeometry a )
		{
			arc = (ICircularArc) a;
			IPoint b = arc.CenterPoint;
			if ( null != b )
				center = GeometryHelper.PointToXtPoint( b );
			else
				center.X = double.NaN;
			fromPoint = GeometryHelper.PointToXtPoint( arc.FromPoint );
			toPoint = GeometryHelper.PointToXtPoint( arc.ToPoint );
		}
		public XtWKSPoint	GetCenter( )
		{
			return center;
		}
		public double		GetRadius( )
		{
			return arc.Radius;
		}
		public XtWKSPoint	GetStartPoint( )
		{
			return fromPoint;
		}
		public XtWKSPoint	GetEndPoint( )
		{
			return toPoint;
		}
		public bool IsZeroAngle()
		{
			// Compares the signed central angle against 1e-12. When this is true, callers treat
			// the arc as the straight chord from fromPoint to toPoint.
			return arc.CentralAngle < 1.0e-12;
		}
		public bool		IsWithinHalfTurn( )
		{
			return Math.Abs( arc.CentralAngle ) <= Math.PI;
		}
		/// <summary>
		/// Only the angle from the center is tested, through bit 1 of GetRelation; distance from
		/// the center is ignored. A point exactly at the center counts as contained.
		/// </summary>
		public bool		ContainsPoint( XtWKSPoint a, bool b )
		{
			if ( a == center )
				return true;
			return ( this.GetRelation( Math.Atan2( a.Y - center.Y, a.X - center.X ), b ) & 1 ) != 0;
		}
		/// <summary>
		/// Returns the angle measured from FromAngle in the arc's direction: in [0, 2π) for
		/// counter-clockwise arcs, and 0 or negative otherwise. Values within 1e-8 of 0 or of
		/// CentralAngle snap to it. Example: FromAngle 1.0, counter-clockwise, a = 0.5 gives -0.5,
		/// which becomes 5.783.
		/// </summary>
		private double	NormalizeAngle( double a )
		{
			const double	c = 1.0e-8;
			a	-= arc.FromAngle;
			if ( Math.Abs( a ) < c )
				a = 0.0;
			if ( !arc.IsCounterClockwise )
			{
				if ( a > 0.0 )
					a	-= 6.2831853071795862;
			}
			else if ( a < 0.0 )
				a	+= 6.2831853071795862;
			double	d = arc.CentralAngle;
			// A breakable block run once, used only to snap the end angle exactly.
			do
			{
				if ( Math.Abs( a - d ) < c )
				{
					a	= d;
					break;
				}
			} while ( false );
			return a;
		}
		/// <summary>
		/// Calls QueryPointAndDistance without extension and returns only the distance from the
		/// curve. The nearest point on the arc is written into b, so b must be an existing point
		/// object. The along-curve distance and side flag are discarded.
		/// </summary>
		public double	DistanceToPoint( IPoint a, IPoint b )
		{
			double	c = 0.0;
			double	d = 0.0;
			bool	e = false;
			arc.QueryPointAndDistance( esriSegmentExtension.esriNoExtension, a, false, b, ref d, ref c, ref e );
			return c;
		}
		// Calculates the distance from the arc to the input geometry
		public double	DistanceToGeometry( IGeometry a )
		{
			XtWKSPoint	b = new XtWKSPoint(), d = new XtWKSPoint();

			switch ( a.GeometryType )
			{
				case esriGeometryType.esriGeometryLine:
					{
						LineSegment2	s = new LineSegment2( a );
						return s.DistanceToGeometry( (IGeometry) arc );
					}
				case esriGeometryType.esriGeometryCircularArc:
					{
						ArcShape	e = new ArcShape( a );
						return DistanceToArc( e, ref b, ref d );
					}
				case esriGeometryType.esriGeometryEllipticArc:
					{
						EllipticArc	f = new EllipticArc( a );
						return DistanceToEllipticArc( f, ref b, ref d );
					}
				case esriGeometryType.esriGeometryBezier3Curve:
					{
						CubicBezier	g = new CubicBezier( a );
						return DistanceToCurve( g, ref b, ref d );
					}
				default:
					return 0.0;
			}
		}
		/// <summary>
		/// In the circular-arc and Bézier cases, b receives the point on this arc and c the point
		/// on the other geometry. For unlisted types b and c are left unchanged.
		/// </summary>
		public void		FindClosestPoints( IGeometry a, ref XtWKSPoint b, ref XtWKSPoint c )
		{
			switch ( a.GeometryType )
			{
				case esriGeometryType.esriGeometryLine:
					{
						LineSegment2	s = new LineSegment2( a );
						s.FindNearestPointsOnGeometry( (IGeometry) arc, ref c, ref b );
						break;
					}
				case esriGeometryType.esriGeometryCircularArc:
					{
						ArcShape	e = new ArcShape( a );
						DistanceToArc( e, ref b, ref c );
						break;
					}
				case esriGeometryType.esriGeometryEllipticArc:
					{
						EllipticArc	f = new EllipticArc( a );
						DistanceToEllipticArc( f, ref b, ref c );
						break;
					}
				case esriGeometryType.esriGeometryBezier3Curve:
					{
						CubicBezier	g = new CubicBezier( a );
						DistanceToCurve( g, ref b, ref c );
						break;
					}
			}
		}
		private double	DistanceToEllipticArc( EllipticArc a, ref XtWKSPoint b, ref XtWKSPoint c )
		{
			double	d = double.NaN;
			b.X = d;
			c.X = double.NaN;
			return double.NaN;
		}
		private double	DistanceToCurve( CubicBezier a, ref XtWKSPoint b, ref XtWKSPoint c )
		{
			if ( center.IsEmpty() )
				return double.NaN;
			double	d = 0.0;
			IPoint	e = new PointClass();
			if ( fromPoint == toPoint )
			{
				d	= a.CurveDistanceToPoint( arc.CenterPoint, e );
				c	= GeometryHelper.PointToXtPoint( e );
				b	= fromPoint;
				return d;
			}
			if ( IsZeroAngle() )
				return LineSegment2.DistanceToPolyline( a, fromPoint, toPoint, ref b, ref c );
			// f[0] and f[g] (g being the degree) are used as the curve's end control points. The
			// first candidate pair is the first control point projected onto the arc.
			XtWKSPoint[]	f	= a.GetControlPoints();
			int			g	= a.GetDegree();
			IPoint		h	= GeometryHelper.XtPointToPoint( f[0] );
			double		i	= DistanceToPoint( h, e );
			c	= f[0];
			b	= GeometryHelper.PointToXtPoint( e );
			h.PutCoords( f[g].X, f[g].Y );
			d	= DistanceToPoint( h, e );
			if ( d < i )
			{
				i	= d;
				c	= f[g];
				b	= GeometryHelper.PointToXtPoint( e );
			}
			// Next, the arc's end points are projected onto the curve, and each replaces the best
			// pair only when strictly closer.
			h.PutCoords( fromPoint.X, fromPoint.Y );
			d	= a.CurveDistanceToPoint( h, e );
			if ( d < i )
			{
				i	= d;
				b	= fromPoint;
				c	= GeometryHelper.PointToXtPoint( e );
			}
			h.PutCoords( toPoint.X, toPoint.Y );
			d	= a.CurveDistanceToPoint( h, e );
			if ( d < i )
			{
				i	= d;
				b	= toPoint;
				c	= GeometryHelper.PointToXtPoint( e );
			}
			// Radial check: k is the curve point nearest the center. If its direction lies within
			// the sweep, its gap to the circle is |d - r|. Example: radius 5 and k at 3 from the
			// center gives 2.
			h	= arc.CenterPoint;
			d	= a.CurveDistanceToPoint( h, e );
			XtWKSPoint	k = GeometryHelper.PointToXtPoint( e );
			do
			{
				double	l = arc.Radius;

				if ( !ContainsPoint( k, false ) )
					break;
				d	= d > l ? d - l : l - d;
				if ( i <= d )
					break;
				i	= d;
				b	= center;
				c	= k;
			} while ( false );
			return i;
		}
		private enum ExtensionFlags
		{
			ExtendStart	= 0x1,
			ExtendEnd	= 0x2,
		}
		/// <summary>
		/// Bit 1 of the result means angle a lies within the sweep, with 1e-12 tolerance. If b is
		/// set, bit 2 means a is angularly closer to the start than to the end, with both gaps
		/// folded into [0, π]. Example: counter-clockwise, FromAngle 0, central π/2, a = -π/4 gives
		/// g 5.498 and h 3.927, so bit 1 is clear. Folded, they are 0.785 and 2.356, so bit 2 is
		/// set.
		/// </summary>
		private int	GetRelation( double a, bool b )
		{
			int		c	= 0;
			bool	d	= arc.IsCounterClockwise;
			double	e	= arc.FromAngle;
			double	f	= arc.CentralAngle;
			double	g	= a - e;
			double	h;
			if ( d )
			{
				if ( g < -1.0e-12 )
					g	+= 6.2831853071795862;
				h	= g - f;
				if ( h < 1.0e-12 )
					c	= 1;
			}
			else
			{
				if ( g > 1.0e-12 )
					g	-= 6.2831853071795862;
				h	= g - f;
				if ( h >= -1.0e-12 )
					c	= 1;
			}
			if ( !b )
				return c;
			g	= Math.Abs( g );
			if ( g > Math.PI )
				g	= 6.2831853071795862 - g;
			h	= Math.Abs( h );
			if ( h > Math.PI )
				h	= 6.2831853071795862 - h;
			if ( g < h )
				c	|= 2;
			return c;
		}
		/// <summary>
		/// Returns NaN when either arc has no center. Otherwise the line joining both centers is
		/// intersected with each arc, and the nearest pair of those points is a candidate. Each
		/// arc's end points projected onto the other arc give four more candidates.
		/// </summary>
		private double	DistanceToArc( ArcShape a, ref XtWKSPoint b, ref XtWKSPoint c )
		{
			do
			{
				if ( center.IsEmpty() )
					break;
				if ( a.center.IsEmpty() )
					break;
				XtWKSPoint[]	d	= new XtWKSPoint[ 2 ];
				XtWKSPoint[]	e	= new XtWKSPoint[ 2 ];
				int				f	= 0;
				int				g	= (int) IntersectWithSegment( 0, center, a.center, 3, d ).aivm;
				if ( g != 0 )
					f	= (int) a.IntersectWithSegment( 0, center, a.center, 1, e ).aivm;
				XtWKSPoint		h;
				// Starts at double.MaxValue, so when the center line meets neither arc, the first
				// end-point distance always replaces it.
				double			i	= double.MaxValue;
				if ( g != 0 && f != 0 )
				{
					for ( int j = 0; j < g; j++ )
					{
						for ( int k = 0; k < f; k++ )
						{
							h	= d[j] - e[k];
							double	l = h.NormSquared();
							if ( i <= l )
								continue;
							i	= l;
							b	= d[j];
							c	= e[k];
						}
					}
					// Pairs are compared by squared distance, so the square root is taken once,
					// only when such pairs existed.
					i	= Math.Sqrt( i );
				}
				IPoint	m	= GeometryHelper.XtPointToPoint( a.fromPoint );
				// n is reused as the output point of each DistanceToPoint call and is overwritten
				// before each conversion.
				IPoint	n	= new PointClass();
				double	o	= DistanceToPoint( m, n );
				if ( i > o )
				{
					i	= o;
					b	= GeometryHelper.PointToXtPoint( n );
					c	= GeometryHelper.PointToXtPoint( m );
				}
				m	= GeometryHelper.XtPointToPoint( a.toPoint );
				o	= DistanceToPoint( m, n );
				if ( i > o )
				{
					i	= o;
					b	= GeometryHelper.PointToXtPoint( n );
					c	= GeometryHelper.PointToXtPoint( m );
				}
				m	= GeometryHelper.XtPointToPoint( fromPoint );
				o	= a.DistanceToPoint( m, n );
				if ( i > o )
				{
					i	= o;
					b	= GeometryHelper.PointToXtPoint( m );
					c	= GeometryHelper.PointToXtPoint( n );
				}
				m	= GeometryHelper.XtPointToPoint( toPoint );
				o	= a.DistanceToPoint( m, n );
				if ( i > o )
				{
					i	= o;
					b	= GeometryHelper.PointToXtPoint( m );
					c	= GeometryHelper.PointToXtPoint( n );
				}
				return i;
			} while ( false );
			return double.NaN;
		}
		/// <summary>
		/// Maps a point to the arc parameter, 0 at the start and 1 at the end, via its angle about
		/// the center. A zero-angle arc uses XtUtils.ReturnT on the chord. Equal end points or a
		/// point at the center give 0.
		/// </summary>
		private double	PointParameter( XtWKSPoint a, int b )
		{
			XtWKSPoint	c	= GeometryHelper.PointToXtPoint( arc.FromPoint );
			XtWKSPoint	d	= GeometryHelper.PointToXtPoint( arc.ToPoint );
			if ( this.IsZeroAngle() )
				return XtUtils.ReturnT( a, c, d, b );
			const double	e = 1.0e-12;
			XtWKSPoint		f = GeometryHelper.PointToXtPoint( this.arc.CenterPoint );
			XtWKSPoint		g;
			if ( c == d )
				return 0.0;
			g	= a - f;
			if ( g.Norm() <= e )
				return 0.0;
			if ( this.IsWithinHalfTurn() )
			{
				g	= c - d;
				if ( g.Norm() <= e )
				{
					int	h = XtUtils.FindRelation( a, f, c, default( ViewMode ) );
					if ( ( h & 1 ) != 0 && ( h & 128 ) == 0 )
						return 0.0;
					// Bits 1 and 2 of b allow results before the start or after the end. Without
					// either bit the point is rejected with NaN; otherwise the MinValue or
					// MaxValue sentinels are returned.
					if ( ( b & 3 ) == 0 )
						return double.NaN;
					if ( ( b & 3 ) == 3 )
					{
						return ( 4 & h ) != 0 ? double.MaxValue : double.MinValue;
					}
					if ( ( b & 2 ) == 0 )
					{
						return double.MinValue;
					}
					return double.MaxValue;
				}
			}
			return this.AngleParameter( Math.Atan2( a.Y - f.Y, a.X - f.X ), b );
		}
		/// <summary>
		/// The angle is first wrapped into (-π, π], then measured from the start by NormalizeAngle
		/// and divided by the central angle. Example: central π/2 and measured π/4 give 0.5.
		/// </summary>
		private double	AngleParameter( double a, int b )
		{
			if ( a <= -Math.PI )
				a	+= 6.2831853071795862;
			else if ( a > Math.PI )
				a	-= 6.2831853071795862;
			a	= this.NormalizeAngle( a );
			double	c = this.arc.CentralAngle;
			const double	e = 1.0e-12;
			// A zero central angle has no ratio, so only 0 or a sentinel chosen by bits 1 and 2 of
			// b can be returned.
			if ( c == 0.0 )
			{
				if ( a == 0.0 )
					return 0.0;
				if ( ( b & 3 ) == 0 )
					return double.NaN;
				if ( ( b & 3 ) == 3 )
				{
					if ( Math.Abs( a ) > Math.PI )
						return double.MinValue;
					return double.MaxValue;
				}
				if ( ( b & 2 ) == 0 )
				{
					return double.MinValue;
				}
				return double.MaxValue;
			}
			double	d = a / c;
			// Ratios below 1e-12, negatives included, become 0, and those within 1e-12 of 1 become
			// exactly 1.
			if ( d < e )
				d	= 0.0;
			if ( Math.Abs( d - 1.0 ) < e )
				d	= 1.0;
			if ( d <= 1.0 || ( ( b & 1 ) == 0 && ( b & 2 ) != 0 ) )
				return d;
			if ( ( b & 3 ) == 0 )
				return double.NaN;
			// f expresses the same point as a negative ratio before the start. With both bits set,
			// whichever overshoot is smaller wins. Example: central π/2, measured 7π/4 gives d =
			// 3.5 and f = -0.5, and -0.5 is returned.
			double	f = ( Math.Abs( a ) - 6.2831853071795862 ) / Math.Abs( c );
			if ( ( b & 1 ) != 0 && ( b & 2 ) == 0 )
				return f;
			return -f < d - 1.0 ? f : d;
		}
		/// <summary>
		/// Fewer than two points need no work. The near-coincidence search runs on a sorted copy,
		/// so b's order and contents are only changed by the compaction below.
		/// </summary>
		private void	RemoveDuplicates( ref GuidParts a, XtWKSPoint[] b )
		{
			PointComparer	c = new PointComparer();
			if ( a.aivm < 2u )
				return;
			XtWKSPoint[]	d = new XtWKSPoint[ a.aivm ];
			for ( int g = 0; g < a.aivm; g++ )
				d[g]	= b[g];
			c.Tolerance	= 1.0e-12;
			Array.Sort( d, new Comparison<XtWKSPoint>( c.Compare ) );
			bool	e = false;
			int		f = 0;
			XtWKSPoint	i;
			for ( int h = 1; h < a.aivm; h++ )
			{
				i = d[h] - d[f];
				if ( i.Norm() <= c.Tolerance )
				{
					bool	n = ( a.Data2 >> h & 1u ) != 0u;
					bool	o = ( a.Data2 >> f & 1u ) != 0u;
					e	= true;
					bool	k = n != o && o;
					if ( k )
					{
						b[h].SetEmpty();
					}
					else
					{
						b[f].SetEmpty();
						f	= h;
					}
				}
				else
				{
					f	= h;
				}
			}
			// With no near-coincident pair found, the points, count and Data2 bits stay untouched.
			if ( !e )
				return;
			// Compaction: each non-empty point moves down to slot f, and its Data2 bit moves to
			// bit f with it.
			f	= 0;
			for ( int m = 0; m < a.aivm; m++ )
			{
				if ( b[m].IsEmpty() )
					continue;
				if ( f < m )
				{
					b[f]		= b[m];
					if ( ( a.Data2 >> m & 1u ) != 0u )
						a.Data2	|= 1u << f;
					else
						a.Data2	&= ~( 1u << f );
				}
				f++;
			}
			// Clears every bit at or above the new count; for a count of 2 the mask is 0b11.
			a.Data2	&= ( 1u << f ) - 1u;
			a.aivm	= (uint) f;
		}
		/// <summary>
		/// Gives point e on the arc at position b and point f, which is d along the tangent from e.
		/// With c true b is a ratio of arc length; otherwise b is a length converted by dividing by
		/// arc.Length. Bits 1 and 2 of a allow running past the start or end along the tangent;
		/// otherwise the position is clamped.
		/// </summary>
		private void	GetTangentSegment( int a, double b, bool c, double d, ref XtWKSPoint e, ref XtWKSPoint f )
		{
			if ( IsZeroAngle() )
			{
				GetLineSegment( fromPoint, toPoint, a, b, c, d, ref e, ref f );
				return;
			}
			double	g = arc.CentralAngle;
			double	h = arc.FromAngle;
			bool	i = arc.IsCounterClockwise;
			double		k, r;
			XtWKSPoint	s, t;
			if ( fromPoint == toPoint )
			{
				if ( c )
				{
					e	= fromPoint;
					if ( b < 0.0 )
					{
						if ( ( a & 1 ) == 0 )
							b	= 0.0;
					}
					if ( b > 1.0 )
					{
						if ( ( a & 2 ) == 0 )
							b	= 1.0;
					}
					r	= h + g * b;
					s	= new XtWKSPoint { X = Math.Cos( r ), Y = Math.Sin( r ) };
					f	= fromPoint - XtUtils.Perp( s, i ) * d;
					return;
				}
				if ( b <= 0.0 )
				{
					if ( ( a & 1 ) == 0 )
						b	= 0.0;
					t	= new XtWKSPoint { X = Math.Cos( h ), Y = Math.Sin( h ) };
					XtWKSPoint	u = XtUtils.Perp( t, i );
					e	= fromPoint - u * b;
					f	= e + u * d;
				}
				if ( b > 0.0 )
				{
					if ( ( a & 2 ) == 0 )
						b	= 0.0;
					t	= new XtWKSPoint { X = Math.Cos( h + g ), Y = Math.Sin( h + g ) };
					XtWKSPoint	v = XtUtils.Perp( t, i );
					e	= toPoint - v * b;
					f	= e - v * d;
				}
				return;
			}
			double	m = arc.Length;
			if ( c )
			{
				k	= b;
				b	*= m;
			}
			else
				k	= m > 0.0 ? b / m : 0.0;
			XtWKSPoint	o = GeometryHelper.PointToXtPoint( arc.CenterPoint );
			double		p = arc.Radius;
			double	     q = 1.0e-12;
			// Before the start with extension allowed, e lies on the tangent through fromPoint at
			// distance b. The radius vector divided by the radius p gives a unit direction.
			if ( k < 0.0 && ( a & 1 ) != 0 )
			{
				XtWKSPoint	w = XtUtils.Perp( fromPoint - o, i ) * ( 1.0 / p );
				e	= fromPoint - w * b;
				t	= e - fromPoint;
				if ( t.Norm() <= q )
					e = fromPoint;
				f	= e + w * d;
				return;
			}
			// Past the end, e lies b - m beyond toPoint on its tangent. Example: length 10 and b =
			// 12 give 2.
			if ( k > 1.0 && ( a & 2 ) != 0 )
			{
				XtWKSPoint	x = XtUtils.Perp( o - toPoint, i ) * ( 1.0 / p );
				e	= toPoint + x * ( b - m );
				t	= e - toPoint;
				if ( t.Norm() <= q )
					e = toPoint;
				f	= e + x * d;
				return;
			}
			if ( k < 0.0 )
			{
				if ( ( a & 1 ) == 0 )
					k	= 0.0;
			}
			if ( k > 1.0 )
			{
				if ( ( a & 2 ) == 0 )
					k	= 1.0;
			}
			// Example: FromAngle 0, central π/2, k = 0.5 gives e at angle π/4 on the circle.
			r	= h + g * k;
			s	= new XtWKSPoint { X = Math.Cos( r ), Y = Math.Sin( r ) };
			e	= o + s * p;
			t	= e - fromPoint;
			// Results within 1e-12 of an end point are snapped to it exactly, so later ==
			// comparisons against fromPoint or toPoint succeed.
			if ( t.Norm() <= q )
			{
				e	= fromPoint;
				f	= e - XtUtils.Perp( s, i ) * d;
				return;
			}
			t	= e - toPoint;
			if ( t.Norm() <= q )
				e	= toPoint;
			f	= e - XtUtils.Perp( s, i ) * d;
		}
		/// <summary>
		/// A zero-length chord yields empty points. Example: chord length 10, d = 5 as a length and
		/// f = 2 give ratios 0.5 and 0.2, so g is at 0.5 and h at 0.7.
		/// </summary>
		private void	GetLineSegment( XtWKSPoint a, XtWKSPoint b, int c, double d, bool e, double f, ref XtWKSPoint g, ref XtWKSPoint h )
		{
			XtWKSPoint	j = b - a;
			double	i = j.Norm();
			if ( i == 0.0 )
			{
				g.SetEmpty();
				h.SetEmpty();
				return;
			}
			if ( !e )
				d	/= i;
			f	/= i;
			if ( d < 0.0 )
			{
				if ( ( c & 1 ) == 0 )
					d	= 0.0;
			}
			if ( d > 1.0 )
			{
				if ( ( c & 2 ) == 0 )
					d	= 1.0;
			}
			XtWKSPoint	k = b - a;
			g	= a + k * d;
			h	= a + k * ( d + f );
		}
		/// <summary>
		/// Intersects the arc with segment b–c and writes the points into e. The returned aivm
		/// holds the count and Data2 holds a bit per point. Bits 1 and 2 of a also test tangent
		/// extensions before the start and after the end. d is passed through to XtUtils unchanged.
		/// </summary>
		private GuidParts	IntersectWithSegment( int a, XtWKSPoint b, XtWKSPoint c, int d, XtWKSPoint[] e )
		{
			GuidParts	f = default( GuidParts );
			if ( IsZeroAngle() )
				return XtUtils.Intersection( fromPoint, toPoint, a, b, c, d, ref e[0] );
			const double	q = 1.0e-12;
			XtWKSPoint[]	g = new XtWKSPoint[ 5 ];
			int				h = 0;
			int				i = 0;
			XtWKSPoint[]	k = new XtWKSPoint[ 2 ];
			XtWKSPoint[]	l = new XtWKSPoint[ 2 ];
			double[]		m = new double[ 2 ];
			XtWKSPoint		u;
			if ( fromPoint == toPoint )
			{
				// With equal end points, only a projection of fromPoint onto the segment within
				// 1e-12 counts as a hit.
				XtUtils.QueryPointAndDistance( fromPoint, b, c, out g[0], d );
				u	= g[0] - fromPoint;
				if ( u.Norm() <= q )
					h	= 1;
			}
			else
			{
				// Segment ends within 1e-12 of an arc end are recorded in l as contacts at their
				// midpoint. At most one comes from each segment end, and c's is skipped when it
				// matches l[0].
				u	= b - fromPoint;
				if ( u.Norm() <= q )
				{
					l[i]	= ( b + fromPoint ) * 0.5;
					i++;
				}
				else
				{
					u	= b - toPoint;
					if ( u.Norm() <= q )
					{
						l[i]	= ( b + toPoint ) * 0.5;
						i++;
					}
				}
				u	= c - fromPoint;
				if ( u.Norm() <= q )
				{
					u	= l[0] - c;
					if ( i == 0 || u.Norm() > q )
					{
						l[i]	= ( c + fromPoint ) * 0.5;
						i++;
					}
				}
				else
				{
					u	= c - toPoint;
					if ( u.Norm() <= q )
					{
						u	= l[0] - c;
						if ( i == 0 || u.Norm() > q )
						{
							l[i]	= ( c + toPoint ) * 0.5;
							i++;
						}
					}
				}
				// Each circle–line intersection is snapped to the nearest of b, c, toPoint or
				// fromPoint within 1e-12, and sa tracks the best gap so far. A snap to an arc end
				// fixes its parameter at 0 or 1; otherwise PointParameter decides it.
				GuidParts	v = XtUtils.Intersection( center, arc.Radius, b, c, d, k, m );
				double[]	w = new double[ 2 ];
				for ( int y = 0; y < v.aivm; y++ )
				{
					bool	z = false;
					u	= k[y] - b;
					double	sa = u.Norm();
					if ( sa <= q )
					{
						k[y]	= b;
						m[y]	= 0.0;
					}
					u	= k[y] - c;
					double	sb = u.Norm();
					if ( sb <= q && sb < sa )
					{
						k[y]	= c;
						m[y]	= 1.0;
						sa		= sb;
					}
					u	= k[y] - toPoint;
					sb	= u.Norm();
					if ( sb <= q && sb < sa )
					{
						k[y]	= toPoint;
						w[y]	= 1.0;
						sa		= sb;
						z		= true;
					}
					u	= k[y] - fromPoint;
					sb	= u.Norm();
					if ( sb <= q && sb < sa )
					{
						k[y]	= fromPoint;
						w[y]	= 0.0;
						sa		= sb;
						z		= true;
					}
					if ( !z )
						w[y]	= PointParameter( k[y], a );
				}
				int	x;
				// Circle intersections within 2e-12 of a contact are dropped by setting their
				// parameter to NaN, and their Data2 bit passes to the contact.
				for ( x = 0; x < i; x++ )
				{
					for ( int n = 0; n < v.aivm; n++ )
					{
						if ( double.IsNaN( w[n] ) )
							continue;
						u	= l[x] - k[n];
						if ( u.Norm() <= 2.0e-12 )
						{
							w[n]	= double.NaN;
							if ( ( v.Data2 >> n & 1u ) != 0u )
								f.Data2	|= 1u << x;
						}
					}
				}
				// Contacts come first, then the remaining circle intersections. Any point
				// PointParameter rejected with NaN is left out here as well.
				for ( x = 0; x < i; x++ )
					g[x]	= l[x];
				for ( int o = 0; o < v.aivm; o++ )
				{
					if ( double.IsNaN( w[o] ) )
						continue;
					g[x]	= k[o];
					if ( ( v.Data2 >> o & 1u ) != 0u )
						f.Data2	|= 1u << x;
					x++;
				}
				h	= x;
			}
			// Without extension bits the points go through RemoveDuplicates before being copied
			// out.
			if ( ( a & 3 ) == 0 )
			{
				if ( h == 0 )
					f.Data2	= 0u;
				f.aivm	= (uint) h;
				RemoveDuplicates( ref f, g );
				Array.Copy( g, e, h );
				return f;
			}
			double		p = arc.Length;
			XtWKSPoint	s = new XtWKSPoint();
			XtWKSPoint	t = new XtWKSPoint();
			GuidParts	r;
			// The backward tangent runs one arc length from the start. A hit is kept only if it is
			// not the start point itself, and aivp and aivo from the line test carry into the
			// result.
			if ( ( a & 1 ) != 0 )
			{
				GetTangentSegment( 0, 0.0, true, -p, ref s, ref t );
				r	= XtUtils.Intersection( b, c, d, s, t, 2, ref g[h] );
				if ( r.aivp != 0u )
				{
					f.aivp	= 1u;
					if ( r.aivo != 0u )
						f.aivo	= 1u;
				}
				else if ( r.aivm != 0u )
				{
					u	= g[h] - s;
					if ( u.Norm() > q )
						h++;
				}
			}
			if ( ( a & 2 ) != 0 )
			{
				GetTangentSegment( 0, 1.0, true, p, ref s, ref t );
				r	= XtUtils.Intersection( b, c, d, s, t, 2, ref g[h] );
				if ( r.aivp != 0u )
				{
					f.aivp	= 1u;
					if ( r.aivo != 0u )
						f.aivo	= 1u;
				}
				else if ( r.aivm != 0u )
				{
					u	= g[h] - s;
					if ( u.Norm() > q )
						h++;
				}
			}
			Array.Copy( g, e, h );
			f.aivm	= (uint) h;
			return f;
		}
		/// <summary>
		/// Orders by X, via XtWKSPoint.Compare, unless the X values are within Tolerance; then it
		/// orders by Y alone.
		/// </summary>
		private sealed class PointComparer
		{
			public double	Tolerance;
			internal int	Compare( XtWKSPoint a, XtWKSPoint b )
			{
				if ( Math.Abs( a.X - b.X ) > Tolerance )
					return XtWKSPoint.Compare( a, b );
				if ( a.Y < b.Y )
					return -1;
				if ( a.Y > b.Y )
					return 1;
				return 0;
			}
		}

	}
}
