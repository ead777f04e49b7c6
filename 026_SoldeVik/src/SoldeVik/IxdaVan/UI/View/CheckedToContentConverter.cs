using System;
using System.Globalization;
using System.Windows.Data;


namespace SoldeVik.IxdaVan.UI.View
{
    //Use on a Checkbox or RadioButton to convert the IsChecked bool to a ContentControl's Content.
    [ValueConversion(typeof(bool?), typeof(object))]
    public sealed class CheckedToContentConverter : IValueConverter
    {
        public object CheckedContent { get; set; }
        public object UncheckedContent { get; set; }

        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            //value is the value from the Checkbox.IsChecked
            bool? isChecked = value as bool?;

            if (!isChecked.HasValue)
            {
                return null;
            }

            if (isChecked.Value == true)
            {
                return CheckedContent;
            }
            return UncheckedContent;

        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
