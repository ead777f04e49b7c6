/*
 * Attaches a description to classes, methods, properties, fields or events, either given literally
 * or taken from Utils.sg.
 */
using System;
using System.ComponentModel;

namespace SoldeVik.Utils.Configurator.Attributes
{
    /// <summary>
    /// A localizable implementation of System.ComponentModel.DescriptionAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method |
        AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    public class DescriptionLocalizableAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Uses the text as given, with no lookup.
        /// </summary>
        public DescriptionLocalizableAttribute(string description) : base(description)
        {
        }

        /// <summary>
        /// Stores what Utils.sg returns for the provider type and key.
        /// </summary>
        public DescriptionLocalizableAttribute(Type resourceManagerProvider,
            string resourceKey) : base(Utils.sg(resourceManagerProvider, resourceKey))
        {
        }
    }
}
