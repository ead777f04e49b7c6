/*
 * Counts the rows whose input value is null or DBNull and publishes the tally in Value after each
 * match. Any other row leaves the tally unchanged.
 */
using System;
using SoldeVik.Common.Converters;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
	internal class CountAggregator2 : Aggregator
	{
		private int count;

		public CountAggregator2(int inputIndex, int outputIndex) : base(inputIndex, outputIndex)
		{
			// Starts at 0, so a group with no matching rows reports zero rather than no value.
			Value = 0;
		}

		public override void Add(IRow row)
		{
			object value = row.get_Value(InputRowIndex);
			if (value == null || Convert.IsDBNull(value))
			{
				Value = ++count;
			}
		}

		public override void Reset()
		{
			Value = (count = 0);
		}
	}
}
