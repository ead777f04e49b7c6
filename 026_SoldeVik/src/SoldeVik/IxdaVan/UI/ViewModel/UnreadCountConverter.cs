/*
 * Builds a label from a multi-binding of a text and a count: values[0] is cast to string and
 * values[1] is unboxed as int, so "Inbox" with 3 gives "Inbox (3)", while 0 or less gives "Inbox".
 * It converts one way only.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    [ValueConversion(typeof(MessageViewMode), typeof(Visibility))]
    public sealed class UnreadCountConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var insertUnreadCount = (int)values[1] > 0;
            string unreadCount = insertUnreadCount
                ? $@" ({values[1]})"
                : string.Empty;
            return (string)values[0] + unreadCount;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

}
