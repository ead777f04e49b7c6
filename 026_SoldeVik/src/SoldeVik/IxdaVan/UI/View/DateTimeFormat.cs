using System;

namespace SoldeVik.IxdaVan.UI.View
{
	/// <summary>
	/// Specifies a particular format for expressing a date and time value.
	/// </summary>
	[Serializable]
	public enum DateTimeFormat
	{
		/// <summary>
		/// Specifies a user-defined format.
		/// </summary>
		Custom,

		/// <summary>
		/// Specifies a format that expresses the value as a culture-sensitive long date followed by a long time.
		/// </summary>
		FullDateTime,

		/// <summary>
		/// Specifies a format that expresses the value as a culture-sensitive long date string.
		/// </summary>
		LongDate,

		/// <summary>
		/// Specifies a format that expresses the value as a culture-sensitive long time string.
		/// </summary>
		LongTime,

		/// <summary>
		/// Specifies a format that expresses the value as a culture-sensitive month and day string.
		/// </summary>
		MonthDay,

		/// <summary>
		/// Specifies a format that expresses the value as an RFC1123 pattern.
		/// </summary>
		RFC1123,

		/// <summary>
		/// Specifies a format that expresses the value as a culture-sensitive short date string.
		/// </summary>
		ShortDate,

		/// <summary>
		/// Specifies a format that expresses the value as a culture-sensitive short time string.
		/// </summary>
		ShortTime,

		/// <summary>
		/// Specifies a format that expresses the value as a sortable date or time string.
		/// </summary>
		SortableDateTime,

		/// <summary>
		/// Specifies a format that exprses the value as a universal sortable date and time string.
		/// </summary>
		UniversalSortableDateTime,

		/// <summary>
		/// Specifies a format that expresses the value as a culture-sensitive string containing
		/// a year and month.
		/// </summary>
		YearMonth

	}
}
