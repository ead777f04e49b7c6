/*
 * Keeps a running mean of the numeric values in the input column. Null and DBNull entries are
 * skipped, so they neither add to the count nor shift the mean.
 */
using System;
using SoldeVik.Common.Converters;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
	internal class AverageAggregator : Aggregator
	{
		private int count;

		private double average;

		public AverageAggregator(int inputIndex, int outputIndex) : base(inputIndex, outputIndex)
		{
		}

		public override void Add(IRow row)
		{
			object value = row.get_Value(InputRowIndex);
			if (value == null || Convert.IsDBNull(value))
			{
				return;
			}
			// The previous mean is scaled back up by the count before the new value is added. For
			// the values 2 then 4, the mean goes to 2, then to (2*1+4)/2 = 3.
			Value = average = (average * (double)count + Convert.ToDouble(value)) / (double)(count + 1);
			count++;
		}

		public override void Reset()
		{
			base.Reset();
			count = 0;
			average = 0.0;
		}
	}
}
