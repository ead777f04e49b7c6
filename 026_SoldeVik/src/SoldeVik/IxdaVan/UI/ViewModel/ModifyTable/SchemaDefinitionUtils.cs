/*
 * Helpers for schema editing: one pairs a target field with a type-compatible source field by
 * name, the other makes a name unique by adding or advancing a numeric suffix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.ViewModel;
namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
	public static class SchemaDefinitionUtils
	{
		public static XtFieldViewModelSimple FindAppropriateSourceField(string targetFieldName, XtFieldType targetFieldType, IList<XtFieldViewModelSimple> sourceFields = null)
		{
			if (sourceFields == null)
				return null;

			// First pass wants the full name to match case-insensitively and the source type to be
			// a subtype of the target type.
			var solidMatch = sourceFields.FirstOrDefault(a => string.Equals(targetFieldName, a.Name, StringComparison.OrdinalIgnoreCase) && FieldTypeUtils.IsSubtype(a.Type, targetFieldType));
			if (solidMatch != null)
				return solidMatch;

			// Second pass compares only the text after the last dot, so a target "area" matches a
			// source named "Parcels.Area".
			var field = sourceFields.FirstOrDefault(a =>
			{
				var name = a.Name;
				if (String.IsNullOrEmpty(name) == false)
				{
					int dotPos = name.LastIndexOf('.');
					if (dotPos >= 0)
						name = name.Substring(dotPos + 1);
				}

				return string.Equals(targetFieldName, name, StringComparison.OrdinalIgnoreCase) && FieldTypeUtils.IsSubtype(a.Type, targetFieldType);
			});

			return field;
		}

		public static string TryToGuessNewFieldName(string name, IEnumerable<string> namesInUse, int maxNameLength = int.MaxValue)
		{
			string result = name.Trim();
			string baseName = result;

			int index = 1;
			int underscorePos = result.LastIndexOf('_');
			// An underscore at position 0 is not treated as a suffix separator.
			if (underscorePos > 0)
			{
				int number = 0;
				// "Road_3" gives base "Road" and next index 4; a bare "Road_" gives base "Road"
				// and index 1; "Road_A" keeps the whole name as base.
				if (underscorePos == result.Length - 1 || int.TryParse(result.Substring(underscorePos + 1), out number))
				{
					baseName = baseName.Substring(0, underscorePos);
					index = number + 1;
				}
			}

			// A name not already in use is returned trimmed but otherwise unchanged, suffix
			// included.
			while (namesInUse.Contains(result))
			{
				string text = string.Format("_{0}", index);
				// The base is cut so the result fits: base "Roads" with limit 6 and suffix "_1"
				// has excess 1, giving "Road_1".
				int excess = baseName.Length + text.Length - maxNameLength;
				if (excess > 0)
					baseName = baseName.Substring(0, baseName.Length - excess);

				result = baseName + text;
				++index;
			}

			return result;
		}
	}
}
