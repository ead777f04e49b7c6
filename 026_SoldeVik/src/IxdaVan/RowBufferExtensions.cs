/*
 * Writes values into a row buffer, silently skipping non-editable fields and storing null as
 * DBNull. One specific COM error is ignored, and another triggers a second write with a plain
 * null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;


namespace IxdaVan
{
	internal static class RowBufferExtensions
	{
		/// <summary>
		/// Entry i of the list is the source field index in feature, and i itself is the target
		/// index. Negative entries leave the target field untouched, and a null feature writes
		/// DBNull to every mapped field.
		/// </summary>
		public static void CopyFieldValues(this IRowBuffer row, IList<int> hashFieldIndexes, IRow feature)
		{
			for (int i = 0; i < hashFieldIndexes.Count; i++)
			{
				int num = hashFieldIndexes[i];
				if (num < 0)
				{
					continue;
				}
				object value = (feature != null ? feature.get_Value(num) : null);
				if (value == null)
				{
					value = DBNull.Value;
				}
				RowBufferExtensions.SetFieldValue(row, i, value);
			}
		}

		public static void SetFieldValue(this IRowBuffer row, int fieldIndex, object value)
		{
			try
			{
				if (!row.Fields.get_Field(fieldIndex).Editable)
				{
					return;
				}
				IRowBuffer rowBuffer = row;
				int num = fieldIndex;
				object obj = value;
				if (value == null)
				{
					obj = DBNull.Value;
				}
				rowBuffer.set_Value(num, obj);
			}
			catch (COMException exception)
			{
				int errorCode = exception.ErrorCode;
				if (errorCode == -2147219880)
				{
					return;
				}
				if (errorCode != -2147219879)
				{
					throw;
				}
				// For this error code the write is repeated with null instead of DBNull.
				row.set_Value(fieldIndex, null);
			}
		}
	}
}
