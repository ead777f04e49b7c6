/*
 * Sets a property's default value to the string Utils.sg returns for a provider type and key.
 */
using System;
using System.ComponentModel;

namespace SoldeVik.Utils.Configurator.Attributes
{
    /// <summary>
    /// A localizable implementation of System.ComponentModel.DefaultValueAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DefaultValueLocalizableAttribute : DefaultValueAttribute
    {
        /// <summary>
        /// Utils.sg runs each time reflection constructs this attribute, not once per property.
        /// </summary>
        public DefaultValueLocalizableAttribute(Type resourceManagerProvider, string resourceKey) : 
            base(Utils.sg(resourceManagerProvider, resourceKey))
        {
        }
    }
}
