/*
 * Lets property grids show and accept enum members by the text of their
 * DisplayNameLocalizableAttribute instead of their code names. ConvertTo and ConvertFrom route
 * through the static helpers. GetDisplayName turns a member into text, and FindValueByDisplayName
 * turns text back into a member by reflecting over the enum's public fields.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace IxdaVan
{
    internal sealed class DisplayNameEnumConverter : System.ComponentModel.EnumConverter
    {
        public DisplayNameEnumConverter(System.Type type) : base(type)
        {
        }
        /// <summary>
        /// Strings are accepted directly; any other source type is accepted whenever the default
        /// converter for System.Enum would accept it.
        /// </summary>
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Type sourceType)
        {
            return (sourceType == typeof(string)) || System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Enum)).CanConvertFrom(context, sourceType);
        }
        /// <summary>
        /// Text becomes an enum member, while an enum value passed in here comes back as its
        /// display-name string; all other inputs go to EnumConverter.
        /// </summary>
        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            string text = (value as string);
            if ((text != null))
            {
                return FindValueByDisplayName(EnumType, (string)value);
            }
            if ((value is System.Enum))
            {
                return GetDisplayName((System.Enum)value);
            }
            return base.ConvertFrom(context, culture, value);
        }
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
        {
            System.Enum enumValue = (value as System.Enum);
            if ((enumValue != null))
            {
                bool toString = destinationType == typeof(string);
                if (toString)
                {
                    return GetDisplayName((System.Enum)value);
                }
            }
            if ((value is string) && (destinationType == typeof(string)))
            {
                return GetDisplayName(EnumType, (string)value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
        /// <summary>
        /// Looks up the field named by value.ToString() and returns the first attribute's
        /// DisplayName, falling back to the member name. Example: a member Large carrying an
        /// attribute whose DisplayName is "Big" yields "Big", while a member without the attribute
        /// yields "Large".
        /// </summary>
        public static string GetDisplayName(System.Enum value)
        {
            SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute[] attributes = (SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute[])(value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute), false));
            if (attributes.Length != 0)
            {
                return ((System.ComponentModel.DisplayNameAttribute)attributes[0]).DisplayName;
            }
            return value.ToString();
        }
        /// <summary>
        /// Performs the same lookup as the enum overload but starts from a type and a member name,
        /// which lets ConvertTo handle a member name passed as a string.
        /// </summary>
        public static string GetDisplayName(System.Type type, string name)
        {
            SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute[] attributes = (SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute[])(type.GetField(name).GetCustomAttributes(typeof(SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute), false));
            if (attributes.Length != 0)
            {
                return ((System.ComponentModel.DisplayNameAttribute)attributes[0]).DisplayName;
            }
            return name;
        }
        /// <summary>
        /// Fields are visited in the order GetFields returns them, and the first field whose
        /// display name or own name equals the text wins. An earlier field matched by its name
        /// therefore beats a later field matched by its display name.
        /// </summary>
        public static object FindValueByDisplayName(System.Type type, string displayName)
        {
            System.Reflection.FieldInfo[] fields = type.GetFields();
            for (int index = 0; index < fields.Length; index++)
            {
                System.Reflection.FieldInfo field = fields[index];
                SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute[] attributes = (SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute[])(field.GetCustomAttributes(typeof(SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute), false));
                if (attributes.Length != 0 && ((System.ComponentModel.DisplayNameAttribute)attributes[0]).DisplayName == displayName)
                {
                    // Enum members are static fields, so GetValue ignores the object argument and
                    // returns the boxed member value.
                    return field.GetValue(field.Name);
                }
                if (field.Name == displayName)
                {
                    return field.GetValue(field.Name);
                }
            }
            // When nothing matches, the input text itself is returned, so callers of ConvertFrom
            // can receive a string rather than an enum value.
            return displayName;
        }
    }
}
