/*
 * Holds shared display constants: the text shown for null values, a resource-based default label,
 * and a fixed point at (-2, -2).
 */
using System.Drawing;
using SoldeVik.AttributeInfo.Properties;

namespace AttributeTable
{
	internal static class DisplayDefaults
	{
		internal const string NullText = "<Null>";

		internal static readonly string DefaultLabel = Resources.StringResource33;

		internal static readonly Point HiddenPoint = new Point(-2, -2);
	}
}
