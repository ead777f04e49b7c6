using System;

namespace SoldeVik.IxdaVan.Core.Enums
{
	/// <summary>
	/// Kind of value used for an extra output field.
	/// </summary>
	[Serializable]
	public enum ExtraFields
	{
		/// <summary>
		/// Values start at 1, so a default of zero matches no member.
		/// </summary>
		SOURCE_FIELD = 1,
		EXPRESSION = 2,
	}
}
