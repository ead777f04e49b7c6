/*
 * Reports the input value of the first row added after construction or Reset and ignores all later
 * rows.
 */
using SoldeVik.Common.Converters;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
	internal class FirstValueAggregator : Aggregator
	{
		private bool hasValue;

		public FirstValueAggregator(int inputIndex, int outputIndex) : base(inputIndex, outputIndex)
		{
		}

		public override void Add(IRow row)
		{
			if (!hasValue)
			{
				Value = row.get_Value(InputRowIndex);
				// A flag is used instead of a test on Value, so a null or DBNull first value is
				// kept as well.
				hasValue = true;
			}
		}

		public override void Reset()
		{
			base.Reset();
			hasValue = false;
		}
	}
}
