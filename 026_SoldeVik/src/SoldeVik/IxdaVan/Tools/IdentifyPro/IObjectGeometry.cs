/*
 * Exposes an object's geometry details as an array of attribute entries.
 */
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro
{
	public interface IObjectGeometry
	{
		/// <summary>
		/// Geometry information
		/// </summary>
		IXtAttribute[] GeometryInfo { get; }
	}
}
