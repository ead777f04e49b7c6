/*
 * Reads typed colors and brushes from the resource dictionary of a registered color scheme. Both
 * public methods use the enum member's name as the dictionary key and share one generic lookup, so
 * each enum member needs an entry of the same name in every scheme's dictionary.
 */
using System;
using System.Windows.Media;
using SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.UI.Common
{
    public static class ColorSchemeResources
    {
        public static Color GetColor(ColorSchemeType colorSchemeType, ColorSchemeColor color)
        {
            return GetResource<Color>(colorSchemeType, color.ToString());
        }

        public static Brush GetBrush(ColorSchemeType colorSchemeType, ColorSchemeBrush brush)
        {
            return GetResource<Brush>(colorSchemeType, brush.ToString());
        }

        /// <summary>
        /// Throws ArgumentException in three cases: XtUIManager returns null for the scheme, the
        /// key is missing from its dictionary, or the stored value is not a T. A stored null also
        /// fails the type check.
        /// </summary>
        private static T GetResource<T>(ColorSchemeType colorSchemeType, string key)
        {
            var theme = colorSchemeType.ToString();
            var colorScheme = XtUIManager.GetColorScheme(colorSchemeType);

            if (colorScheme == null)
            {
                throw new ArgumentException($"Color scheme [{colorSchemeType}] is not registered", nameof(colorScheme));
            }

            var resourceDictionary = colorScheme.Resources;

            if (!resourceDictionary.Contains(key))
            {
                throw new ArgumentException("Please do not forget to add the definition " + key + " for [" + theme + "] resource dictionary", nameof(Color));
            }

            var resource = resourceDictionary[key];

            if (!(resource is T))
            {
                throw new ArgumentException("Color scheme [" + theme + "] resource definition of " + key + " is not of type T", nameof(Color));
            }

            return (T)resource;
        }
    }
}
