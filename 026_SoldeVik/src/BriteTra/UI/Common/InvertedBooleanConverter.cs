/*
 * Negates a bool in both directions; a null or non-bool source converts to true, because
 * FalseValue is true.
 */
namespace BriteTra.UI.Common
{
    using System;
    using System.Windows.Data;

    [ValueConversion(typeof(Boolean), typeof(Boolean))]
    public sealed class InvertedBooleanConverter : BooleanConverter<Boolean>
    {
        public InvertedBooleanConverter()
        {
            TrueValue = false;
            FalseValue = true;
        }
    }
}
