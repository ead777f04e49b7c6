/*
 * Base for GridView column helpers that read a column's locally set dependency property values.
 * Both helpers throw ArgumentNullException for a null column.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BriteTra.UI.Controls
{
	/// <summary>
	///     Represents a column in a GridView control
	/// </summary>
	public abstract class LayoutColumn
	{
		protected static bool HasPropertyValue(GridViewColumn column, DependencyProperty dp)
		{
			if (column == null)
				throw new ArgumentNullException(IxdaVan.StringLookup.Decrypt("QJ2x1a83b", 57752));
			object obj = column.ReadLocalValue(dp);
			// ReadLocalValue returns DependencyProperty.UnsetValue when nothing is set locally,
			// and that value fails the type check, so an unset property reports false.
			return obj != null && obj.GetType() == dp.PropertyType;
		}

		protected static double? GetColumnWidth(GridViewColumn column, DependencyProperty dp)
		{
			if (column == null)
				throw new ArgumentNullException(IxdaVan.StringLookup.Decrypt("QJ2x1a83b", 57752));
			object obj = column.ReadLocalValue(dp);
			// dp must be a double property. For example, a local width of 120.0 returns 120, and
			// an unset width returns null.
			return obj != null && obj.GetType() == dp.PropertyType ? new double?((double)obj) : new double?();
		}
	}
}
