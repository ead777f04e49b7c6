/*
 * Computes max minus min of the input column by passing every row to an inner MinAggregator and
 * MaxAggregator. The two current values are subtracted as doubles. Both inner aggregators use this
 * aggregator's column indexes and are reset along with it.
 */
using System;
using SoldeVik.Common.Converters;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
	internal class RangeAggregator : Aggregator
	{
		private MinAggregator minAggregator;

		private MaxAggregator maxAggregator;

		public RangeAggregator(int inputIndex, int outputIndex) : base(inputIndex, outputIndex)
		{
			minAggregator = new MinAggregator(inputIndex, outputIndex);
			maxAggregator = new MaxAggregator(inputIndex, outputIndex);
		}

		public override void Add(IRow row)
		{
			minAggregator.Add(row);
			maxAggregator.Add(row);
			object max = maxAggregator.Value;
			object min = minAggregator.Value;
			// Until both inner results hold a non-null value, Value keeps what it had. For the
			// values 3, 8, 5 it becomes 0, then 5, then 5.
			if (min == null || Convert.IsDBNull(min) || max == null || Convert.IsDBNull(max))
			{
				return;
			}
			Value = Convert.ToDouble(max) - Convert.ToDouble(min);
		}

		public override void Reset()
		{
			base.Reset();
			minAggregator.Reset();
			maxAggregator.Reset();
		}
	}
}
