/*
 * Parses strings into doubles leniently: it tries the current culture's number format, then that
 * format with "." as the decimal separator, then with an empty separator. Text none of these
 * accept, and any non-string value, go to the base DoubleConverter.
 */
using System.Globalization;
using System.ComponentModel;

namespace SoldeVik.Utils.Configurator.Converters {
    public sealed class CustomDoubleConverter : DoubleConverter {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            string typedValue = value as string;
            if (typedValue != null) {
                // The format is cloned so that the separator changes below apply to a writable
                // copy and leave the current culture's format untouched.
                var numberFormatInfo = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
                double castedDouble;
                if (double.TryParse(typedValue, NumberStyles.Any, numberFormatInfo, out castedDouble)) return castedDouble; // system choise
                numberFormatInfo.NumberDecimalSeparator = ".";
                if (double.TryParse(typedValue, NumberStyles.Any, numberFormatInfo, out castedDouble)) return castedDouble;
                numberFormatInfo.NumberDecimalSeparator = "";
                if (double.TryParse(typedValue, NumberStyles.Any, numberFormatInfo, out castedDouble)) return castedDouble;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
