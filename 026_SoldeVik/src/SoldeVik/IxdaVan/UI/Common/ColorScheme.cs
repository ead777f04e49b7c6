/*
 * Pairs a display name with a resource dictionary loaded from the given URI. Setting Source on the
 * new dictionary loads it during construction, so a bad address fails here. Name can be changed
 * afterwards.
 */
using System;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.Common
{
    public sealed class ColorScheme
    {
        public ColorScheme(string name, Uri resourceAddress)
        {
            if (name == null)
            {
                throw new ArgumentException(nameof(name));
            }

            if (resourceAddress == null)
            {
                throw new ArgumentNullException(nameof(resourceAddress));
            }

            Name = name;
            Resources = new ResourceDictionary() { Source = resourceAddress };
        }

        public ResourceDictionary Resources { get; }
        public string Name { get; set; }
    }
}
