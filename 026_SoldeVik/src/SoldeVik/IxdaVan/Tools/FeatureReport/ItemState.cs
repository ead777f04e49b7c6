/*
 * Flag set for an item's state; Service and Hidden combine bitwise, Default meaning neither.
 */
using System;

namespace SoldeVik.IxdaVan.Tools.FeatureReport
{
	[Flags]
	public enum ItemState
	{
		Default = 0,
		Service = 1,
		Hidden = 2
	}
}
