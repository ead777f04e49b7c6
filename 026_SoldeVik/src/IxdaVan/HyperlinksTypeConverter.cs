/*
 * Makes hyperlink-related settings read-only in a property grid while hyperlinks are turned off.
 * It hooks the per-property descriptor creation of PowerFilterTypeConverter and only adds a
 * ReadOnlyAttribute, leaving every other descriptor to the base class.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Framework;
using BriteTra.LayerProperties.Properties;

namespace IxdaVan
{
    internal sealed class HyperlinksTypeConverter : BriteTra.LayerProperties.TypeConverters.PowerFilterTypeConverter
    {
        protected override BriteTra.LayerProperties.TypeConverters.PowerFilterTypeConverter.CustomPropertyDescriptor CreatePropertyDescriptor(System.ComponentModel.PropertyDescriptor original, System.Collections.Generic.List<System.Attribute> attributes, object value)
        {
            BriteTra.LayerProperties.Properties.HyperlinksProperty hyperlinks = (value as BriteTra.LayerProperties.Properties.HyperlinksProperty);
            if ((hyperlinks == null))
            {
                return base.CreatePropertyDescriptor(original, attributes, value);
            }
            // Any Enabled value other than false counts as enabled. While disabled, only
            // properties carrying HyperlinkDependentAttribute change, and the ReadOnlyAttribute is
            // appended to the caller's attribute list before that list is copied into the new
            // descriptor.
            bool isEnabled = (hyperlinks.Enabled != false);
            if ((isEnabled == false))
            {
                if ((original.Attributes.OfType<HyperlinkDependentAttribute>().Any() == true))
                {
                    attributes.Add(new System.ComponentModel.ReadOnlyAttribute(true));
                    return new BriteTra.LayerProperties.TypeConverters.PowerFilterTypeConverter.CustomPropertyDescriptor(original, attributes.ToArray());
                }
            }
            return base.CreatePropertyDescriptor(original, attributes, value);
        }
    }
}
