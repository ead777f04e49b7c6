#region Using Directives

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using SoldeVik.IxdaVan.UI.Images;

#endregion

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Converts a <see cref="string"/> resource key to an image (<see cref="BitmapSource"/>)
    /// </summary>
    /// <seealso cref="IValueConverter" />
    public sealed class ResourceKeyToRasterIconConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The file path value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            var textSearchPaths = value as string;
            if (textSearchPaths == null) return value;

            string path = textSearchPaths;
            if (path.EndsWith(".lnk")) { 
                path = path.Replace(".lnk", "");
            }
            var bitmap = ImageManager.GetBitmap(path);
            if (bitmap == null) return null;

            return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                bitmap.GetHbitmap(),
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <exception cref="NotSupportedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
