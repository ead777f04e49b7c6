/*
 * Reports the input value of the most recent row added, including null or DBNull, overwriting the
 * previous one each time.
 */
using SoldeVik.Common.Converters;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
	internal class LastValueAggregator : Aggregator
	{
		public LastValueAggregator(int inputIndex, int outputIndex) : base(inputIndex, outputIndex)
		{
		}

		public override void Add(IRow row)
		{
			Value = row.get_Value(InputRowIndex);
		}
	}
}
