/*
 * Nested configuration whose property metadata comes from a dictionary of attribute arrays keyed
 * by property name, rather than from attributes declared on the properties. GetWrappedProperties
 * rebuilds each property descriptor with the stored attributes before handing it to
 * ConfigConverter. CollectConfigProperties reads the stored key and default value from the same
 * arrays. Both methods index the dictionary directly, so a subclass must fill it before either is
 * called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs.Base
{
    public abstract class PropertyAttributesInnerConfig : InnerConfig
    {
        /// <summary>
        /// Each key is a property name; its array must hold exactly one ConfigValueNameAttribute
        /// and one DefaultValueAttribute, because CollectConfigProperties calls Single on both and
        /// throws otherwise.
        /// </summary>
        protected Dictionary<string, Attribute[]> PropertyAtributes;

        public override List<PropertyDescriptor> GetWrappedProperties()
        {
            PropertyDescriptor propDescriptor;
            PropertyDescriptor dynProps;
            var notConvertedPropertyNames = GetNotConvertedPropertyNames();
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(this);
            var newProps = new List<PropertyDescriptor>(props.Count);
            foreach (PropertyDescriptor prop in props)
            {
                // Excluded names are compared by exact, case-sensitive string equality.
                if (notConvertedPropertyNames.Any(e => e.Equals(prop.Name)))
                {
                    continue;
                }
                // Every property not excluded needs a dictionary entry; a missing name makes the
                // indexer throw KeyNotFoundException.
                propDescriptor = TypeDescriptor.CreateProperty(GetType(), prop, PropertyAtributes[prop.Name]);
                dynProps = ConfigConverter.GetPropertyDescriptor(this, propDescriptor);
                // Properties for which ConfigConverter returns null are left out of the result.
                if (dynProps != null)
                {
                    newProps.Add(dynProps);
                }
            }
            return newProps;
        }

        /// <summary>
        /// Unlike the base walk, this version neither recurses into nested configs or lists nor
        /// checks CanRead, and each remaining public property becomes exactly one entry.
        /// </summary>
        internal override IEnumerable<global::SoldeVik.Utils.Configurator.ConfigManager.RegistryConfigManager.RegistryConfigManager.PropertyInfoExtended> CollectConfigProperties()
        {
            List<global::SoldeVik.Utils.Configurator.ConfigManager.RegistryConfigManager.RegistryConfigManager.PropertyInfoExtended> configProperties =
                new List<global::SoldeVik.Utils.Configurator.ConfigManager.RegistryConfigManager.RegistryConfigManager.PropertyInfoExtended>();
            PropertyInfo[] properties = this.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            for (int i = 0; i < properties.Length; i++)
            {
                PropertyInfo propertyInfo = properties[i];
                var browsableAttribute =
                    propertyInfo.GetCustomAttributes(typeof(BrowsableAttribute), false)
                                .OfType<BrowsableAttribute>()
                                .FirstOrDefault();
                // Only a Browsable(false) declared directly on the property is honoured, since
                // inherited attributes are not searched; properties without the attribute are
                // included.
                if (browsableAttribute != null && !browsableAttribute.Browsable)
                {
                    continue;
                }
                Attribute[] attributes = PropertyAtributes[propertyInfo.Name];
                configProperties.Add(new global::SoldeVik.Utils.Configurator.ConfigManager.RegistryConfigManager.RegistryConfigManager.PropertyInfoExtended()
                {
                    PropertyInfo = propertyInfo,
                    Instance = this,
                    PropertyKey = attributes.OfType<ConfigValueNameAttribute>().Single().ValueName,
                    PropertyValue = attributes.OfType<DefaultValueAttribute>().Single().Value
                });
            }
            return configProperties;
        }
    }
}
