/*
 * Reads the source's child geometries in order and passes each through an overridable transform;
 * assigning a new source restarts the index at zero.
 */
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
	internal class ChildGeometryReader : GeometryReaderBase
	{
		private int m_index;

		protected override void OnSourceAssigned()
		{
			m_index = 0;
		}

		protected override IGeometry ReadNextCore()
		{
			if ( m_index >= Source.GeometryCount )
				return null;

			return TransformGeometry( Source.get_Geometry( m_index++ ) );
		}

		protected virtual IGeometry TransformGeometry( IGeometry geometry )
		{
			return null;
		}
	}
}
