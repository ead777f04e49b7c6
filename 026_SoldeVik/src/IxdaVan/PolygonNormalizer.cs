/*
 * Splits a polygon into one polygon per exterior ring, each with that ring's interior rings.
 * Assigning a source clones it and fills a queue: a polygon with at most one part goes in whole,
 * and otherwise the clone is simplified and its exterior rings are queued. Each read dequeues one
 * entry and, for a ring, builds a new polygon from the clone's interior rings for it plus the ring
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
	internal sealed class PolygonNormalizer : GeometryReaderBase
	{
		private IPolygon m_polygon;
		private Queue<IGeometry> m_parts = new Queue<IGeometry>();

		protected override void OnSourceAssigned()
		{
			if ( m_parts != null )
				m_parts.Clear();

			m_polygon = GeometryUtils.Clone<IPolygon>( (IPolygon)Source );

			// With one part or none, no simplify is done; a negative area is flipped by reversing
			// orientation, and the polygon is queued as one entry.
			if ( Source.GeometryCount <= 1 )
			{
				if ( ( (IArea)m_polygon ).Area < 0d )
					m_polygon.ReverseOrientation();

				m_parts.Enqueue( m_polygon );
				return;
			}

			GeometryUtils.Simplify<IPolygon>( m_polygon );

			int exteriorCount = m_polygon.ExteriorRingCount;
			// Without exterior rings the queue stays empty, so the first read returns null.
			if ( exteriorCount <= 0 )
				return;

			IPolygon4 polygon4 = m_polygon as IPolygon4;
			if ( polygon4 != null )
			{
				IGeometry[] exteriorRings = EnumExtensionMethods.AsEnumerable( (IEnumGeometry)polygon4.ExteriorRingBag ).ToArray();
				foreach ( IGeometry ring in exteriorRings )
					m_parts.Enqueue( ring );
				return;
			}

			// Without IPolygon4, QueryExteriorRings fills the array from its first element.
			IRing[] rings = new IRing[ exteriorCount ];
			m_polygon.QueryExteriorRings( ref rings[ 0 ] );
			foreach ( IRing ring in rings )
				m_parts.Enqueue( ring );
		}

		protected override IGeometry ReadNextCore()
		{
			Queue<IGeometry> parts = m_parts;
			if ( !parts.Any() )
				return null;

			IGeometry next = parts.Dequeue();
			// An empty entry returns null, which ends the reading even if entries remain.
			if ( GeometryUtils.IsNullOrEmpty( next ) )
				return null;

			IPolygon polygon = next as IPolygon;
			if ( polygon != null )
				return polygon;

			PolygonClass result = new PolygonClass();
			IRing exteriorRing = (IRing)next;
			int interiorCount = m_polygon.get_InteriorRingCount( exteriorRing );

			if ( interiorCount > 0 )
			{
				IPolygon4 polygon4 = m_polygon as IPolygon4;
				if ( polygon4 != null )
				{
					IGeometry[] interiorRings = EnumExtensionMethods.AsEnumerable( (IEnumGeometry)polygon4.get_InteriorRingBag( exteriorRing ) ).ToArray();
					foreach ( IGeometry ring in interiorRings )
					{
						object before = Type.Missing;
						object after = Type.Missing;
						result.AddGeometry( ring, ref before, ref after );
					}
				}
				else
				{
					IRing[] rings = new IRing[ interiorCount ];
					m_polygon.QueryInteriorRings( exteriorRing, ref rings[ 0 ] );
					foreach ( IRing ring in rings )
					{
						object before = Type.Missing;
						object after = Type.Missing;
						result.AddGeometry( ring, ref before, ref after );
					}
				}
			}

			object missingBefore = Type.Missing;
			object missingAfter = Type.Missing;
			result.AddGeometry( exteriorRing, ref missingBefore, ref missingAfter );
			result.GeometriesChanged();
			return result;
		}
	}
}
