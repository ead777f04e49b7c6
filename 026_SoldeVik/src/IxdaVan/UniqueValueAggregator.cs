/*
 * Reports whether the input column holds a repeated value. Value stays false while each row brings
 * a new value and turns true at the first repeat.
 */
using System;
using System.Collections.Generic;
using SoldeVik.Common.Converters;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
	internal class UniqueValueAggregator : Aggregator
	{
		private bool hasDuplicates;

		private HashSet<object> seenValues = new HashSet<object>();

		public UniqueValueAggregator(int inputIndex, int outputIndex) : base(inputIndex, outputIndex)
		{
			Value = false;
		}

		public override void Add(IRow row)
		{
			// Once a repeat is found, the answer cannot change, so later rows are ignored until
			// Reset.
			if (hasDuplicates)
			{
				return;
			}
			object value = row.get_Value(InputRowIndex);
			if (seenValues.Contains(value))
			{
				Value = (hasDuplicates = true);
				// After a repeat, no later row reads the set, so it is emptied here.
				seenValues.Clear();
				return;
			}
			Value = false;
			seenValues.Add(value);
		}

		public override void Reset()
		{
			base.Reset();
			Value = (hasDuplicates = false);
			seenValues.Clear();
		}
	}
}
