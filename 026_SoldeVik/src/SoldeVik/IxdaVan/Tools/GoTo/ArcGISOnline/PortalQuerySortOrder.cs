/*
 * Sort direction for portal queries, serialized by data contract as "asc" and "desc".
 */
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.Tools.GoTo.ArcGISOnline
{
	// ReSharper disable InconsistentNaming
	[DataContract]
	public enum PortalQuerySortOrder
	{
		[EnumMember(Value = "asc")]
		Ascending = 0,
		[EnumMember(Value = "desc")]
		Descending = 1
	}
}
