/*
 * Keeps a running count, sum and sum of squares of the non-null numeric input values. From the
 * second value on, it publishes the sample variance, which divides by one less than the count.
 */
using System;
using SoldeVik.Common.Converters;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
	internal class VarianceAggregator : Aggregator
	{
		private int count;

		private double sum;

		private double sumOfSquares;

		public VarianceAggregator(int inputIndex, int outputIndex) : base(inputIndex, outputIndex)
		{
		}

		public override void Add(IRow row)
		{
			object value = row.get_Value(InputRowIndex);
			if (value == null || Convert.IsDBNull(value))
			{
				return;
			}
			double number = Convert.ToDouble(value);
			sum += number;
			sumOfSquares += number * number;
			// A single value gives no divisor, so Value is first set when the second value
			// arrives.
			if (count > 0)
			{
				// count still holds the old count here, so count+1 values are in the sums. For 2
				// and 4: (20 - 36/2)/1 = 2.
				Value = (sumOfSquares - sum * sum / (double)(count + 1)) / (double)count;
			}
			count++;
		}

		public override void Reset()
		{
			base.Reset();
			count = 0;
			sum = 0.0;
			sumOfSquares = 0.0;
		}
	}
}
