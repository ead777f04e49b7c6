using System;

namespace SoldeVik.IxdaVan.Tools.MapScaleManager
{
	/// <summary>
	/// Order in which scale lists are traversed.
	/// </summary>
	[Serializable]
	public enum ScaleDirectionType
	{
		/// <summary>
		/// Most detailed to less detailed
		/// </summary>
		MaximumToMinimum = 0,
		/// <summary>
		/// Less detailed to most detailed
		/// </summary>
		MinimumToMaximum = 1
	}
}
