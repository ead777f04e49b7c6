/*
 * Names twelve field statistics: positional values (FIRST, LAST), counts (NULLS, COUNT,
 * DUPLICATES) and numeric summaries such as MIN, MAX, RANGE, SUM, AVERAGE, STDEV and VARIANCE.
 * Each member uses a single Properties.EnumRes key for both its display name and its description.
 */
using SoldeVik.Utils.Configurator.Attributes;
using System;

namespace SoldeVik.IxdaVan.Core.Enums
{
	/// <summary>
	/// Numbering runs from 1 to 12 without gaps. The default value 0 is therefore not a named
	/// statistic, and neither is any integer outside 1 to 12 cast to this type.
	/// </summary>
	[Serializable]
	public enum FieldStatistics
	{
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldStatistics_FIRST")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldStatistics_FIRST")]
		FIRST = 1,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldStatistics_LAST")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldStatistics_LAST")]
		LAST = 2,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldStatistics_NULLS")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldStatistics_NULLS")]
		NULLS = 3,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldStatistics_MIN")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldStatistics_MIN")]
		MIN = 4,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldStatistics_MAX")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldStatistics_MAX")]
		MAX =  5,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldStatistics_RANGE")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldStatistics_RANGE")]
		RANGE = 6,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldStatistics_SUM")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldStatistics_SUM")]
		SUM = 7,
		/// <summary>
		/// AVERAGE is the only member whose key uses a different word: its texts are found under
		/// FieldStatistics_MEAN.
		/// </summary>
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldStatistics_MEAN")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldStatistics_MEAN")]
		AVERAGE = 8,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldStatistics_STDEV")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldStatistics_STDEV")]
		STDEV = 9,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldStatistics_COUNT")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldStatistics_COUNT")]
		COUNT = 10,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldStatistics_VARIANCE")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldStatistics_VARIANCE")]
		VARIANCE = 11,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FieldStatistics_DUPLICATES")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FieldStatistics_DUPLICATES")]
		DUPLICATES = 12,
	}
}
