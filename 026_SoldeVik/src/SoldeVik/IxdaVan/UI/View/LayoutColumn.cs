/*
 * Base for column layout types, giving static helpers that read a GridViewColumn's locally set
 * dependency property value.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    public abstract class LayoutColumn
    {
        protected static bool HasPropertyValue(GridViewColumn column, DependencyProperty dp)
        {
            if (column == null)
                throw new ArgumentNullException("GridViewColumn");

            object val = column.ReadLocalValue(dp);
            // When nothing is set locally, ReadLocalValue returns DependencyProperty.UnsetValue,
            // whose type never matches, so the result is false.
            return (val != null) && (val.GetType() == dp.PropertyType);
        }

        protected static Double? GetColumnWidth(GridViewColumn column, DependencyProperty dp)
        {
            if (column == null)
                throw new ArgumentNullException("GridViewColumn");

            object val = column.ReadLocalValue(dp);

            // Requires a double-typed property. A value whose type differs from the property type,
            // including UnsetValue, yields null.
            if (val != null && (val.GetType() == dp.PropertyType))
                return (double)val;

            return null;
        }
    }
}
