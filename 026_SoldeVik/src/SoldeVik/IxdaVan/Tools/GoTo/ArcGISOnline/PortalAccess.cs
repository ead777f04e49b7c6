/*
 * Access level of a portal item, mapped by data-contract serialization to lowercase strings such
 * as "org" or "public" instead of member names; Unknown, numbered -1, is hidden from editor
 * completion lists.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.Tools.GoTo.ArcGISOnline
{
	// ReSharper disable InconsistentNaming
	[DataContract]
	public enum PortalAccess
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		[EnumMember(Value = "unknown")]
		Unknown = -1,
		[EnumMember(Value = "org")]
		Organization = 0,
		[EnumMember(Value = "private")]
		Private = 1,
		[EnumMember(Value = "public")]
		Public = 2,
		[EnumMember(Value = "shared")]
		Shared = 3
	}
}
