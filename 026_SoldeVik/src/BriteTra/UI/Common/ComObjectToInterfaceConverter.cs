/*
 * Casts a bound object to the interface TInterface, both when converting and when converting back,
 * so the binding sees it as that interface. ComObjectToITableConverter fixes TInterface to the
 * geodatabase ITable.
 */
namespace BriteTra.UI.Common
{
    using System;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using ESRI.ArcGIS.Geodatabase;

    public class ComObjectToInterfaceConverter<TInterface> : IValueConverter where TInterface : class
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value passes through as null. An object that does not implement TInterface
            // throws InvalidCastException.
            return (TInterface)(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (TInterface)(value);
        }

        #endregion
    }

    /// <summary>
    /// Convert table to ITable
    /// </summary>
    sealed class ComObjectToITableConverter : ComObjectToInterfaceConverter<ITable>
    {
    }
}
