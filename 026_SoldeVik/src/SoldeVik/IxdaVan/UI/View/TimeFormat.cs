using System;

namespace SoldeVik.IxdaVan.UI.View
{
	/// <summary>
	/// Specifies a particular format for expressing a time value.
	/// </summary>
	[Serializable]
	public enum TimeFormat
	{
		/// <summary>
		/// Specifies a user-defined format.
		/// </summary>
		Custom,

        /// <summary>
        /// Specifies a format that expresses the value as a culture-sensitive short time string.
        /// </summary>
        ShortTime,

		/// <summary>
		/// Specifies a format that expresses the value as a culture-sensitive long time string.
		/// </summary>
		LongTime
	}
}
