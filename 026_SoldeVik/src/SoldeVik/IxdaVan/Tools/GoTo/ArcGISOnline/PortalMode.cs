/*
 * Portal tenancy mode, serialized by data contract as the strings "multitenant" or "singletenant".
 */
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.Tools.GoTo.ArcGISOnline
{
	// ReSharper disable InconsistentNaming
	[DataContract]
	public enum PortalMode
	{
		[EnumMember(Value = "multitenant")]
		MultiTenant = 0,
		[EnumMember(Value = "singletenant")]
		SingleTenant = 1
	}
}
