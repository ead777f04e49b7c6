/*
 * Base for pull-style readers: SetSource stores a collection and, when it is non-null, lets the
 * subclass reset its state; ReadNext returns null while no source is set.
 */
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
	internal abstract class GeometryReaderBase
	{
		protected abstract void OnSourceAssigned();

		protected abstract IGeometry ReadNextCore();

		public void SetSource( IGeometryCollection source )
		{
			Source = source;
			if ( source != null )
				OnSourceAssigned();
		}

		public IGeometry ReadNext()
		{
			if ( Source == null )
				return null;

			return ReadNextCore();
		}

		protected IGeometryCollection Source { get; private set; }
	}
}
