using System;

namespace SoldeVik.IxdaVan.UI.View
{
	/// <summary>
	/// Several parts have no member comments. Hour12 and Hour24 are separate so the clock style
	/// stays explicit.
	/// </summary>
	[Serializable]
	public enum DateTimePart
	{
		Day,

		/// <summary>
		/// A string value representing the name for a particular day of the week, such as Monday.
		/// </summary>
		DayName,
	 
		AmPmDesignator,

		Millisecond,

		Hour12,

		Hour24,

		Minute,

		Month,
	 
		MonthName,

		/// <summary>
		/// A string value representing any date or time element besides those described in the following table. The current place prefix of the
		/// value is removed when the output is rendered.
		/// </summary>
		Other,

		/// <summary>
		/// Period and AmPmDesignator are distinct members; keep both if the order is changed.
		/// </summary>
		Period,

		TimeZone,

		Second,

		Year
	}
}
