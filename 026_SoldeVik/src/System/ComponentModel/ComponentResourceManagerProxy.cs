/*
 * Wraps a resource manager that is reached only through reflection. The constructor looks up a
 * type by name in the assembly that holds Container and creates it with the given resource source.
 * Each lookup method then finds its matching method by name and parameter types on first use,
 * caches it and invokes it on that instance. Every lookup passes UICulture, which is a
 * process-wide override once set and the current UI culture until then.
 */
using System;

namespace System.ComponentModel
{
    internal class ComponentResourceManagerProxy
    {
        // Fields
        private static System.Globalization.CultureInfo overrideCulture;
        private readonly Type managerType;
        private readonly object manager;
        private System.Reflection.MethodInfo applyResourcesMethod;
        private System.Reflection.MethodInfo getObjectMethod;
        private System.Reflection.MethodInfo getStringMethod;

        // Methods
        internal ComponentResourceManagerProxy(Type resourceSource)
        {
            // The type is found by name in this assembly rather than referenced directly, and
            // GetType is told not to throw when the name is not found.
            System.Reflection.Assembly assembly = typeof(System.ComponentModel.Container).Assembly;
            managerType = assembly.GetType("System.Resources.ResourceManager", false);
            // The resource source type is passed as the only constructor argument.
            manager = Activator.CreateInstance(managerType, new object[]{resourceSource});
        }

        // Properties
        internal static System.Globalization.CultureInfo UICulture
        {
            get
            {
                // Until the setter has run, this follows CurrentUICulture as it changes.
                return overrideCulture ?? System.Globalization.CultureInfo.CurrentUICulture;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                // Only the first non-null assignment takes effect and later ones return silently,
                // so the override cannot be changed once set, though null still throws.
                if (overrideCulture != null)
                {
                    return;
                }
                overrideCulture = value;
            }
        }

        // Methods
        internal void ApplyResources(object value, string objectName)
        {
            // The MethodInfo is found once per instance and reused on later calls.
            if (applyResourcesMethod == (System.Reflection.MethodInfo)null)
            {
                applyResourcesMethod = managerType.GetMethod("ApplyResources", new Type[] {
                    typeof(object),
                    typeof(string),
                    typeof(System.Globalization.CultureInfo)
                });
            }
            // The culture is read on every call, so an override set after this instance was
            // created still applies.
            applyResourcesMethod.Invoke(manager, new object[] {
                value,
                objectName,
                UICulture
            });
        }
        internal object GetObject(string name)
        {
            if (getObjectMethod == (System.Reflection.MethodInfo)null)
            {
                getObjectMethod = managerType.GetMethod("GetObject", new Type[] {
                    typeof(string),
                    typeof(System.Globalization.CultureInfo)
                });
            }
            return getObjectMethod.Invoke(manager, new object[] {
                name,
                UICulture
            });
        }
        internal string GetString(string name)
        {
            if (getStringMethod == (System.Reflection.MethodInfo)null)
            {
                getStringMethod = managerType.GetMethod("GetString", new Type[] {
                    typeof(string),
                    typeof(System.Globalization.CultureInfo)
                });
            }
            // The result is cast to string, so a resource value of another type throws here.
            return (string)getStringMethod.Invoke(manager, new object[] {
                name,
                UICulture
            });
        }
    }
}
