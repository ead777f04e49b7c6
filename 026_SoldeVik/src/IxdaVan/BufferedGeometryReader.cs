/*
 * Serializes each assigned source's collections into one reused stream, and each read takes the
 * stream's next geometry.
 */
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
	internal sealed class BufferedGeometryReader : ChildGeometryReader
	{
		private readonly GeometryCollectionStream m_stream = new GeometryCollectionStream();

		protected override void OnSourceAssigned()
		{
			if ( Source != null )
				m_stream.SerializeCollections( Source );
		}

		protected override IGeometry ReadNextCore()
		{
			return m_stream.NextGeometry();
		}
	}
}
