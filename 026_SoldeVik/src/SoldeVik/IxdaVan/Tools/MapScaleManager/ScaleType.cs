/*
 * Scale spacing: linear or logarithmic, with explicit values zero and one.
 */
using System;

namespace SoldeVik.IxdaVan.Tools.MapScaleManager
{
	[Serializable]
	public enum ScaleType
	{
		Linear = 0,
		Logarithmic = 1
	}
}
