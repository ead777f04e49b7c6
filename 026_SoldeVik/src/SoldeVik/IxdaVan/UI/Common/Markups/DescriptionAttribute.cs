/*
 * Provides two XAML markup extensions that turn the property named by PropertyName on Type into
 * text read from its attributes: Description yields the description and DisplayName the display
 * name. Each ProvideValue finds the property by reflection and passes it to a static helper, which
 * prefers the localizable attribute and falls back to the ComponentModel one. Type and
 * PropertyName both have to be set by the time XAML evaluates the extension.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.IxdaVan.UI.Common.Markups
{
    /// <summary>
    /// 描述特性.
    /// </summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class Description
        : MarkupExtension
    {
        public Description()
        {
        }

        public Description(string propertyName)
        {
            PropertyName = propertyName;
        }

        public Type Type { get; set; }

        public string PropertyName { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return GetDescription(Type.GetProperty(PropertyName));
        }

        internal static string GetDescription(MemberInfo memberInfo)
        {
            // Only attributes declared directly on the member count, since inherit is false, and
            // the localizable one wins when both are present.
            Attribute customAttribute = Attribute.GetCustomAttribute(memberInfo, typeof(DescriptionLocalizableAttribute), false);

            if (customAttribute == null)
            {
                customAttribute = Attribute.GetCustomAttribute(memberInfo, typeof(DescriptionAttribute), false);
            }

            // The as cast yields null unless the attribute found is, or derives from,
            // DescriptionAttribute, and null gives an empty string.
            var attribute = customAttribute as DescriptionAttribute;

            if (attribute == null || attribute.IsDefaultAttribute())
            {
                return string.Empty;
            }

            return attribute.Description;
        }
    }

    /// <summary>
    /// 显示名特性.
    /// </summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class DisplayName
        : MarkupExtension
    {
        public DisplayName()
        {
        }

        public DisplayName(string propertyName)
        {
            PropertyName = propertyName;
        }

        public Type Type { get; set; }

        public string PropertyName { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var propertyInfo = Type.GetProperty(PropertyName);

            string name = GetName(propertyInfo);

            // Empty or whitespace text falls back to the CLR name, so a property Age with no
            // display name shows Age.
            return string.IsNullOrWhiteSpace(name)
                       ? propertyInfo.Name
                       : name;
        }

        internal static string GetName(MemberInfo memberInfo)
        {
            Attribute customAttribute = Attribute.GetCustomAttribute(memberInfo, typeof(DisplayNameLocalizableAttribute), false);

            if (customAttribute == null)
            {
                customAttribute = Attribute.GetCustomAttribute(memberInfo, typeof(DisplayNameAttribute), false);
            }

            var attribute = customAttribute as DisplayNameAttribute;

            if (attribute == null || attribute.IsDefaultAttribute())
            {
                return string.Empty;
            }

            return attribute.DisplayName;
        }
    }
}
