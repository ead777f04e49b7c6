/*
 * Base for min and max aggregation. The first row seeds the extreme and records the column's field
 * type. Each later row replaces the extreme only when the subclass's ReplacesExtreme says so, and
 * extremeValue and Value are always set together.
 */
using System;
using SoldeVik.Common.Converters;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
	internal abstract class ExtremeAggregator : Aggregator
	{
		protected object extremeValue;

		protected esriFieldType fieldType;

		public ExtremeAggregator(int inputIndex, int outputIndex) : base(inputIndex, outputIndex)
		{
		}

		public override void Add(IRow row)
		{
			object value = row.get_Value(InputRowIndex);
			// This tests the current result, not the incoming value. While the seed is null or
			// DBNull, each new row reseeds it and refreshes fieldType.
			if (Value == null || Convert.IsDBNull(Value))
			{
				extremeValue = (Value = value);
				fieldType = row.Fields.get_Field(InputRowIndex).Type;
				return;
			}
			if (ReplacesExtreme(value))
			{
				extremeValue = (Value = value);
			}
		}

		protected abstract bool ReplacesExtreme(object value);

		public override void Reset()
		{
			base.Reset();
			extremeValue = null;
		}
	}
}
