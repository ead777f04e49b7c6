/*
 * Converts a bool to a GridLength; the constructor sets both TrueValue and FalseValue to
 * GridLength.Auto.
 */
namespace BriteTra.UI.Common
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    [ValueConversion(typeof(Boolean), typeof(GridLength))]
    public sealed class BooleanToGridLengthConverter : BooleanConverter<GridLength>
    {
        public BooleanToGridLengthConverter()
        {
            TrueValue = GridLength.Auto;
            FalseValue = GridLength.Auto;
        }
    }
}
