/*
 * Static helpers for an ArcGIS geodatabase workflow: copying metadata XML between IMetadata
 * objects, copying field alias, visibility and number format settings through an index map, and
 * two text routines that rework delimited segments and swap paired characters. The methods share
 * no state. CopyFieldSettings relies on IsNumericFieldType, and both text helpers read two
 * characters from their delimiter or character arguments.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace IxdaVan
{
	internal  static class Utilities2
	{
		public  static bool CopyMetadata(this IMetadata source, IMetadata target)
		{
			if (source == null || target == null)
			{
				return false;
			}
			// A source with new metadata counts as success, and nothing is copied.
			if (((IXmlPropertySet)source.Metadata).IsNew)
			{
				return true;
			}
			string xml = string.Empty;
			bool isNew = false;
			try
			{
				IXmlPropertySet2 metadata = (IXmlPropertySet2)target.Metadata;
				isNew = metadata.IsNew;
				// isNew is read before any XML work, so the finally block turns synchronization
				// back on for a new target even when the copy throws.
				if (isNew)
				{
					target.Synchronize(esriMetadataSyncAction.esriMSANotCreated, 0);
				}
				xml = ((IXmlPropertySet2)source.Metadata).GetXml(StringLookup.Decrypt("", 62845));
				metadata.SetXml(xml);
				target.Metadata = (IPropertySet)metadata;
			}
			catch
			{
				return false;
			}
			finally
			{
				if (isNew)
				{
					target.Synchronize(esriMetadataSyncAction.esriMSAAlways, 0);
				}
			}
			return true;
		}

		public  static void CopyFieldSettings(IList<int> fieldMap, ITableFields sourceFields, ITableFields targetFields)
		{
			if (sourceFields == null || targetFields == null)
			{
				return;
			}

			int previousIndex = -1;
			int index = 0;
			string previousAlias = string.Empty;
			// Only indexes covered by both the target fields and the map are visited. A negative
			// map entry leaves that target field untouched.
			int count = Math.Min(targetFields.FieldCount, fieldMap.Count);
			while (index < count)
			{
				int sourceIndex = fieldMap[index];
				if (sourceIndex >= 0)
				{
					IFieldInfo targetFieldInfo = targetFields.FieldInfo[index];
					IField targetField = targetFields.Field[index];
					IFieldInfo sourceFieldInfo = sourceFields.FieldInfo[sourceIndex];
					IField sourceField = sourceFields.Field[sourceIndex];
					// A map such as [3, 3] gives the second target field source 3's alias followed
					// by a looked-up suffix.
					if (previousIndex == sourceIndex)
					{
						targetFieldInfo.Alias = string.Concat(previousAlias, StringLookup.Decrypt("", 59748));
					}
					else
					{
						targetFieldInfo.Alias = sourceFieldInfo.Alias;
					}
					targetFieldInfo.Visible = sourceFieldInfo.Visible;
					// The number format is cloned only when both fields are numeric.
					if (IsNumericFieldType(targetField.Type) && IsNumericFieldType(sourceField.Type) && sourceFieldInfo.NumberFormat is IClone)
					{
						INumberFormat numberFormat = (INumberFormat)((IClone)sourceFieldInfo.NumberFormat).Clone();
						targetFieldInfo.NumberFormat = numberFormat;
					}
					previousIndex = sourceIndex;
					previousAlias = sourceFieldInfo.Alias;
				}
				index++;
			}
		}

		public  static bool IsNumericFieldType(esriFieldType fieldType)
		{
			if (fieldType == esriFieldType.esriFieldTypeSmallInteger || fieldType == esriFieldType.esriFieldTypeInteger || fieldType == esriFieldType.esriFieldTypeSingle || fieldType == esriFieldType.esriFieldTypeDouble)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Opening delimiters[0] and closing delimiters[1] are paired in order, and a looked-up
		/// separator is added before or after a segment that has no space beside it. An unclosed
		/// opening delimiter keeps the rest of the text as it is.
		/// </summary>
		public  static string ExtractDelimitedSegments(string text, string delimiters)
		{
			int end;
			int start = text.IndexOf(delimiters[0]);
			if (start == -1)
			{
				return text;
			}
			end = text.IndexOf(delimiters[1], start + 1);
			string result = text.Substring(0, start);
			while (start != -1)
			{
				if (end == -1)
				{
					result = string.Concat(result, text.Substring(start));
					break;
				}
				if (start != 0 && ' ' != text[start - 1])
				{
					result = string.Concat(result, StringLookup.Decrypt("", 59818));
				}
				result = string.Concat(result, text.Substring(start, end - start + 1));
				if (end != text.Length - 1 && ' ' != text[end + 1])
				{
					result = string.Concat(result, StringLookup.Decrypt("", 59818));
				}
				start = text.IndexOf(delimiters[0], end + 1);
				result = string.Concat(result, start == -1 ? text.Substring(end + 1) : text.Substring(end + 1, start - end - 1));
				end = text.IndexOf(delimiters[1], start + 1);
			}
			return result;
		}

		public  static string ReplaceAlternatingChars(string text, string oldChars, string newChars)
		{
			if (oldChars == newChars)
			{
				return text;
			}
			int i = 0;
			int index = 0;
			// With oldChars "\"\"" and newChars "()", the text a"b"c becomes a(b)c. The search
			// restarts at the replaced position and alternates between the two character pairs.
			while ((index = text.IndexOf(oldChars[i], index)) != -1)
			{
				text = string.Concat(text.Substring(0, index), newChars[i].ToString(), text.Substring(index + 1));
				i = (i + 1) % 2;
			}
			return text;
		}
	}
}
