/*
 * Which ends of a scale range are closed, meaning inclusive, by default.
 */
using System;

namespace SoldeVik.IxdaVan.Tools.MapScaleManager
{
	[Serializable]
	public enum ScaleRangeBoundDefaultKind
	{
		OpenedMaximumClosedMinimum = 0,
		ClosedMaximumOpenedMinimum = 1,
		ClosedMaximumClosedMinimum = 2
	}
}
