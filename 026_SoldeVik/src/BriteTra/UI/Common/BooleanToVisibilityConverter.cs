/*
 * Converts true to Visible and false to Collapsed, which takes no layout space; Hidden converts
 * back to false.
 */
namespace BriteTra.UI.Common
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    [ValueConversion(typeof(Boolean), typeof(Visibility))]
    public sealed class BooleanToVisibilityConverter : BooleanConverter<Visibility>
    {
        public BooleanToVisibilityConverter()
        {
            TrueValue = Visibility.Visible;
            FalseValue = Visibility.Collapsed;
        }
    }
}
