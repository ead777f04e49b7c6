/*
 * Walks a configuration object graph by reflection to build a flat list of storable values, and
 * exposes its properties as descriptors through ConfigConverter. CollectConfigProperties looks at
 * each public instance property in turn. A property carrying ConfigValueName becomes one entry
 * holding the property, the owning instance, the stored key and a value from
 * ReflectionUtils.GetDefaultValue. A nested Config, or an IConfig-typed property whose value is a
 * Config, is walked recursively, and so is each Config item inside a List<>. Nested entries are
 * appended where their property sits, so the result follows a depth-first order of the graph.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.ConfigManager.RegistryConfigManager;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections;
using System.Linq.Expressions;
using SoldeVik.Utils.Configurator.Configs.Interfaces;

namespace SoldeVik.Utils.Configurator.Configs.Base
{
    public abstract class Config
    {
        /// <summary>
        /// Subclasses supply the property names to leave unconverted; TopConfig lists its own
        /// metadata properties and InnerConfig returns an empty list.
        /// </summary>
        public abstract List<string> GetNotConvertedPropertyNames();

        public virtual List<PropertyDescriptor> GetWrappedProperties()
        {
            return ConfigConverter.GetPropertyDescriptorCollection(this);
        }

        /// <summary>
        /// Virtual so that PropertyAttributesInnerConfig can replace this reflection walk; nested
        /// objects are visited through this virtual call, so each one runs its own override.
        /// </summary>
        internal virtual IEnumerable<global::SoldeVik.Utils.Configurator.ConfigManager.RegistryConfigManager.RegistryConfigManager.PropertyInfoExtended> CollectConfigProperties()
        {
            List<global::SoldeVik.Utils.Configurator.ConfigManager.RegistryConfigManager.RegistryConfigManager.PropertyInfoExtended> configProperties =
                new List<global::SoldeVik.Utils.Configurator.ConfigManager.RegistryConfigManager.RegistryConfigManager.PropertyInfoExtended>();
            PropertyInfo[] properties = this.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            for (int i = 0; i < properties.Length; i++)
            {
                PropertyInfo propertyInfo = properties[i];
                // Write-only properties are skipped before any attribute check, since reading the
                // value is needed for nested objects.
                if (!propertyInfo.CanRead)
                {
                    continue;
                }
                var configValueNameAttribute = 
                    propertyInfo.GetCustomAttributes(typeof(ConfigValueNameAttribute), true)
                                .OfType<ConfigValueNameAttribute>()
                                .FirstOrDefault();
                // A ConfigValueName property is treated as a leaf even when its type is itself a
                // Config, so its contents are not walked; with several such attributes only the
                // first returned is used.
                if (configValueNameAttribute != null)
                {
                    configProperties.Add(new global::SoldeVik.Utils.Configurator.ConfigManager.RegistryConfigManager.RegistryConfigManager.PropertyInfoExtended()
                    {
                        PropertyInfo = propertyInfo,
                        Instance = this,
                        PropertyKey = configValueNameAttribute.ValueName,
                        PropertyValue = ReflectionUtils.GetDefaultValue(propertyInfo)
                    });
                    continue;
                }
                if (propertyInfo.PropertyType.IsClass && typeof(Config).IsAssignableFrom(propertyInfo.PropertyType)
                    || propertyInfo.PropertyType.IsInterface && typeof(IConfig).IsAssignableFrom(propertyInfo.PropertyType))
                {
                    // An interface-typed value that is not a Config casts to null and is skipped,
                    // as is a property whose value is null.
                    var innerConfig = propertyInfo.GetValue(this, null) as Config;
                    if (innerConfig == null)
                    {
                        continue;
                    }
                    configProperties.AddRange(innerConfig.CollectConfigProperties());
                    continue;
                }
                // Only List<T> matches here; arrays and other collections fall through and add
                // nothing, and OfType drops null items and items that are not Config.
                if (propertyInfo.PropertyType.IsGenericType
                    && propertyInfo.PropertyType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = propertyInfo.GetValue(this, null) as IList;
                    if (list != null)
                    {
                        foreach (var item in list.OfType<Config>())
                        {
                            configProperties.AddRange(item.CollectConfigProperties());
                        }
                    }
                }
            }
            return configProperties;
        }
    }
}
