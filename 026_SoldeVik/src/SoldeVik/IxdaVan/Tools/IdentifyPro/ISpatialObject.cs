/*
 * Exposes the ArcGIS geometry of an identified object, read-only.
 */
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro
{
	public interface ISpatialObject
	{
		/// <summary>
		/// Geometry
		/// </summary>
		IGeometry Geometry { get; }
	}
}
