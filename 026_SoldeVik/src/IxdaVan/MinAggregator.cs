/*
 * Supplies the less-than test for ExtremeAggregator. The comparison is picked from the field type
 * stored when the first row seeded the extreme.
 */
using System;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
	internal class MinAggregator : ExtremeAggregator
	{
		public MinAggregator(int inputIndex, int outputIndex) : base(inputIndex, outputIndex)
		{
		}

		protected override bool ReplacesExtreme(object value)
		{
			// A DBNull row never becomes the new minimum.
			if (value is DBNull)
			{
				return false;
			}
			switch (fieldType)
			{
			case esriFieldType.esriFieldTypeString:
			case esriFieldType.esriFieldTypeGUID:
			case esriFieldType.esriFieldTypeGlobalID:
				// Text-like fields use string.Compare, so "10" ranks below "9".
				return string.Compare(Convert.ToString(value), Convert.ToString(extremeValue)) < 0;
			case esriFieldType.esriFieldTypeDate:
				return Convert.ToDateTime(value) < Convert.ToDateTime(extremeValue);
			default:
				// Any remaining field type is converted to double before comparing.
				return Convert.ToDouble(value) < Convert.ToDouble(extremeValue);
			}
		}
	}
}
