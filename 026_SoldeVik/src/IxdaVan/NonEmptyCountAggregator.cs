/*
 * Counts the rows whose input value converts to a zero-length string. Null and DBNull rows return
 * early and are never counted.
 */
using System;
using SoldeVik.Common.Converters;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
	internal class NonEmptyCountAggregator : Aggregator
	{
		private int count;

		public NonEmptyCountAggregator(int inputIndex, int outputIndex) : base(inputIndex, outputIndex)
		{
			// Starts at 0, so a group with no such rows still reports a count.
			Value = 0;
		}

		public override void Add(IRow row)
		{
			object value = row.get_Value(InputRowIndex);
			if (value == null || Convert.IsDBNull(value))
			{
				return;
			}
			if (Convert.ToString(value).Length == 0)
			{
				Value = ++count;
			}
		}

		public override void Reset()
		{
			base.Reset();
			Value = (count = 0);
		}
	}
}
