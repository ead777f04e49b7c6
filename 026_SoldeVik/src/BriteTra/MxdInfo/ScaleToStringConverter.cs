/*
 * Converts map scale values to display text and back using the ArcObjects ScaleFormatClass, with
 * zero standing for no scale in both directions.
 */
using ESRI.ArcGIS.esriSystem;
using System;
using System.Globalization;
using System.Windows.Data;
using BriteTra.Resources;

namespace BriteTra.MxdInfo
{
    public class ScaleToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var scale = 0.0;

            // A value that cannot be converted to double stays 0, so it shows as the no-scale
            // text, the same as a real zero.
            try
            {
                scale = System.Convert.ToDouble(value);
            }
            catch
            {
            }

            if (scale == 0.0)
                return Resource.MxdInfoNoneScale;

            var scaleCore = new ScaleFormatClass();
            var scaleString = scaleCore.ScaleToString(scale);
            return scaleString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Empty or non-string input maps back to zero, as does any text that the scale
            // formatter fails to parse.
            if (string.IsNullOrEmpty(value as string))
                return 0;

            try
            {
                var scaleCore = new ScaleFormatClass();
                var scale = scaleCore.StringToScale(value as string);
                return scale;
            }
            catch
            {
            }
            return 0.0;
        }
    }
}
