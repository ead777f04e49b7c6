using ESRI.ArcGIS.Geometry;
using System;
using System.Globalization;
using System.Windows.Data;

namespace BriteTra.UI.Common
{
    /// <summary>
    /// <see cref="IValueConverter"/> implementation that converts an <see cref="ISpatialReference"/> 
    /// to a <see cref="String"/> value, returning the Name from the <see cref="ISpatialReference"/>.
    /// </summary>
    [ValueConversion(typeof(ISpatialReference), typeof(String))]
    internal sealed class SpatialReferenceToNameValueConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Returns the name of the <see cref="ISpatialReference"/> being converted.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The <see cref="T:System.Type"/> expected by the binding target.</param>
        /// <param name="parameter">Value is ignored.</param>
        /// <param name="culture">Value is ignored.</param>
        /// <returns>Returns the Name property of the <paramref name="value"/>, or <see cref="Binding.DoNothing"/> 
        /// if it is not an <see cref="ISpatialReference"/>.</returns>
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            var valueAsSpatialReference = value as ISpatialReference;

            return valueAsSpatialReference == null
                       ? Binding.DoNothing
                       : valueAsSpatialReference.Name;
        }

        /// <summary>
        /// Not supported, as there is no straight-forward way of determining the original values converted
        /// from.
        /// </summary>
        /// <param name="value">Value is ignored.</param>
        /// <param name="targetType">Value is ignored.</param>
        /// <param name="parameter">Value is ignored.</param>
        /// <param name="culture">Value is ignored.</param>
        /// <returns><see cref="Binding.DoNothing"/></returns>
        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        #endregion
    }
}
