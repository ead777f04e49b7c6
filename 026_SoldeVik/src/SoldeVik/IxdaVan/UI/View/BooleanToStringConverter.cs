/*
 * Maps a boolean binding value to display text: true gives the settable Text and false gives an
 * empty string, and converting back is not supported.
 */
using System;
using System.Windows.Data;

namespace SoldeVik.IxdaVan.UI.View
{
    public sealed class BooleanToStringConverter : IValueConverter
    {
        public string Text { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed bool, because a null or non-boolean value throws on the
            // cast.
            return (bool) value ? Text : string.Empty;
        }

        /// <summary>  
        /// This method is not currently implemented  
        /// </summary>  
        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }   
    }
}
