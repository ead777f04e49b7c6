/*
 * Returns the source's parts one at a time, each wrapped in a new single-part polyline; assigning
 * a source captures the part list and resets the index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
	internal sealed class PolylineReader : GeometryReaderBase
	{
		private int m_index;
		private IList<IGeometry> m_parts;

		protected override void OnSourceAssigned()
		{
			m_index = 0;
			m_parts = GeometryUtils.AsEnumerable( Source ).ToList();
		}

		protected override IGeometry ReadNextCore()
		{
			if ( m_index < 0 || m_index >= m_parts.Count )
				return null;

			IGeometry part = m_parts[ m_index ];
			PolylineClass polyline = new PolylineClass();
			object missing = Type.Missing;
			polyline.AddGeometry( part, ref missing, ref missing );
			// GeometriesChanged is called because the part was added directly.
			polyline.GeometriesChanged();
			m_index++;
			return polyline;
		}
	}
}
