/*
 * Supplies the greater-than test for ExtremeAggregator. The comparison is chosen from the field
 * type recorded when the extreme was seeded.
 */
using System;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
	internal class MaxAggregator : ExtremeAggregator
	{
		public MaxAggregator(int inputIndex, int outputIndex) : base(inputIndex, outputIndex)
		{
		}

		protected override bool ReplacesExtreme(object value)
		{
			// DBNull rows never displace the current maximum.
			if (value is DBNull)
			{
				return false;
			}
			switch (fieldType)
			{
			case esriFieldType.esriFieldTypeString:
			case esriFieldType.esriFieldTypeGUID:
			case esriFieldType.esriFieldTypeGlobalID:
				// Strings, GUIDs and global IDs are compared as text with string.Compare, so "9"
				// ranks above "10".
				return string.Compare(Convert.ToString(value), Convert.ToString(extremeValue)) > 0;
			case esriFieldType.esriFieldTypeDate:
				return Convert.ToDateTime(value) > Convert.ToDateTime(extremeValue);
			default:
				// Every other field type is compared as a double.
				return Convert.ToDouble(value) > Convert.ToDouble(extremeValue);
			}
		}
	}
}
