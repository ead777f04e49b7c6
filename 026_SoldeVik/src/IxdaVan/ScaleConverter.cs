/*
 * Converts map scales between numbers and text for property-grid editing, using the ArcGIS
 * ScaleFormatClass and mapping 0 to a resource text both ways. A failed conversion returns its
 * input unchanged instead of throwing.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using ESRI.ArcGIS.esriSystem;
using BriteTra.LayerProperties;

namespace IxdaVan
{
    internal class ScaleConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            try
            {
                string val = value as string;
                // The zero-scale resource text turns back into 0 without calling ScaleFormatClass.
                if (val == LayerPropertiesResources.ResourceText196)
                    return 0;
                return new ScaleFormatClass().StringToScale(val);
            }
            catch (Exception)
            {
                return value;
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            try
            {
                // destinationType is not consulted; any value convertible to double is formatted,
                // and 0 becomes the text ConvertFrom maps back.
                double doubleValue = (double)Convert.ChangeType(value, TypeCode.Double);
                if (doubleValue == 0d)
                    return LayerPropertiesResources.ResourceText196;
                return new ScaleFormatClass().ScaleToString(doubleValue);
            }
            catch (Exception)
            {
                return value;
            }
        }
    }
}
