/*
 * Converts percentage-style text to a short and back for a property grid. When the edited property
 * carries a MinMaxAttribute, its bounds are enforced. ConvertFrom parses and range-checks input,
 * while ConvertTo formats a value by appending a looked-up suffix.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils;
using BriteTra.LayerProperties.Attributes;

namespace IxdaVan
{
    internal class ShortRangeConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Type sourceType)
        {
            return sourceType == typeof(string);
        }
        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type destinationType)
        {
            return (destinationType == typeof(short));
        }
        /// <summary>
        /// The value is concatenated with the suffix text; if that throws, the exception is
        /// swallowed and the base converter formats the value instead.
        /// </summary>
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
        {
            try
            {
                return string.Concat(value, StringLookup.Decrypt("", 60324));
            }
            catch
            {
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
        [System.Diagnostics.DebuggerHidden]
        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            string text = (value as string);
            if ((text == null))
            {
                return base.ConvertFrom(context, culture, value);
            }
            // Trailing percent signs are dropped before parsing, so "50%" and "50" both parse to
            // 50.
            text = text.TrimEnd(new char[]
            {
                '%'
            });
            // The range comes from the property descriptor the grid supplies, so context and its
            // PropertyDescriptor must be non-null here.
            BriteTra.LayerProperties.Attributes.MinMaxAttribute range = (BriteTra.LayerProperties.Attributes.MinMaxAttribute)(context.PropertyDescriptor.Attributes[typeof(BriteTra.LayerProperties.Attributes.MinMaxAttribute)]);
            short number;
            if (short.TryParse(text, out number) == true)
            {
                if (range == null)
                {
                    return number;
                }
                int min = System.Convert.ToInt32(range.Min);
                int max = System.Convert.ToInt32(range.Max);
                // Example: with Min 0 and Max 100, "150%" parses to 150, exceeds 100, and throws
                // ValueRangeException with a message built from 0 and 100.
                if (((number > max) || (number < min)))
                {
                    throw new ValueRangeException(string.Format(BriteTra.LayerProperties.LayerPropertiesResources.ResourceText208, min, max));
                }
                return number;
            }
            // Text that is not a valid short, including numbers beyond 32767, reports the same
            // range error when bounds exist. Without bounds, the text is handed to
            // Convert.ChangeType for the property's type.
            if (range != null)
            {
                int min = System.Convert.ToInt32(range.Min);
                int max = System.Convert.ToInt32(range.Max);
                throw new ValueRangeException(string.Format(BriteTra.LayerProperties.LayerPropertiesResources.ResourceText208, min, max));
            }
            return System.Convert.ChangeType(text, context.PropertyDescriptor.PropertyType);
        }
    }
}
