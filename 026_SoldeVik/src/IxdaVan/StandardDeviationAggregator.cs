/*
 * Takes the square root of the variance that VarianceAggregator leaves in Value after each row.
 * For example, a variance of 2 gives about 1.414.
 */
using System;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
	internal class StandardDeviationAggregator : VarianceAggregator
	{
		public StandardDeviationAggregator(int inputIndex, int outputIndex) : base(inputIndex, outputIndex)
		{
		}

		public override void Add(IRow row)
		{
			base.Add(row);
			Value = Math.Sqrt(Convert.ToDouble(Value));
		}
	}
}
