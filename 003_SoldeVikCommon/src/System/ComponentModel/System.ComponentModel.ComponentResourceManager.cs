/*
 * Wraps the framework's ComponentResourceManager, found by name in the assembly that defines
 * System.ComponentModel.Container, and forwards ApplyResources, GetObject and GetString to it
 * through reflection. Each call passes the culture from the shared static UICulture, which can be
 * set once per AppDomain and until then falls back to the calling thread's current UI culture.
 * Method lookups are cached per instance on first use.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace System.ComponentModel {
    internal class ComponentResourceManager {
        private static CultureInfo uiCulture;
        private readonly Type type;
        private readonly object resourceManager;
        private MethodInfo applyResourcesMethodInfo;
        private MethodInfo getObjectMethodInfo;
        private MethodInfo getStringMethodInfo;

        internal ComponentResourceManager(Type targetType) {
            var assembly = typeof(System.ComponentModel.Container).Assembly;
            // Reflection is used because this internal class has the same full name as the
            // framework type, so a plain reference to that name here would bind to this class.
            type = assembly.GetType("System.ComponentModel.ComponentResourceManager", false);
            resourceManager = Activator.CreateInstance(type, new object[] { targetType });
        }

        internal static CultureInfo UICulture {
            get {
                return ComponentResourceManager.uiCulture ?? CultureInfo.CurrentUICulture;
            }

            set {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }

                // Write-once: the first non-null value wins and later assignments are ignored
                // without error, while null always throws.
                if (uiCulture != null) {
                    return;
                }

                ComponentResourceManager.uiCulture = value;
            }
        }

        internal void ApplyResources(object value, string objectName) {
            if (applyResourcesMethodInfo == null) {
                this.applyResourcesMethodInfo = this.type.GetMethod("ApplyResources", new Type[] { typeof(object), typeof(string), typeof(CultureInfo) });
            }

            var methodInfo = this.applyResourcesMethodInfo;
            var obj = this.resourceManager;
            var parameters = new object[] { value, objectName, ComponentResourceManager.UICulture };
            // An exception thrown by the framework method arrives wrapped in a
            // TargetInvocationException.
            methodInfo.Invoke(obj, parameters);
        }

        internal object GetObject(string name) {
            if (getObjectMethodInfo == null) {
                getObjectMethodInfo = this.type.GetMethod("GetObject", new Type[] { typeof(string), typeof(CultureInfo) });
            }

            var methodInfo = getObjectMethodInfo;
            var obj = this.resourceManager;
            var parameters = new object[] { name, ComponentResourceManager.UICulture };
            return methodInfo.Invoke(obj, parameters);
        }

        internal string GetString(string name) {
            if (getStringMethodInfo == null) {
                getStringMethodInfo = this.type.GetMethod("GetString", new Type[] { typeof(string), typeof(CultureInfo) });
            }

            var methodInfo = getStringMethodInfo;
            var obj = this.resourceManager;
            var parameters = new object[] { name, ComponentResourceManager.UICulture };
            // The cast is needed because Invoke returns object; a missing resource name gives
            // null.
            return (string)methodInfo.Invoke(obj, parameters);
        }
    }
}
