/*
 * Uses reflection to wrap a type that is looked up by name in the assembly defining
 * System.ComponentModel.Container, creating one instance per wrapped Type. ApplyResources,
 * GetObject and GetString forward to that instance. Each of them finds its MethodInfo on first
 * use, caches it in a field and passes UICulture as the culture. UICulture is static and shared by
 * all instances.
 */
using System;
using System.ComponentModel.Design;
using System.Globalization;
using System.Reflection;

namespace System.ComponentModel
{
    class ReflectedResourceManager
    {
        private static CultureInfo uiCulture = null;

        internal ReflectedResourceManager(Type type)
        {
            Assembly assembly = typeof(Container).Assembly;
            // Passing false makes GetType return null rather than throw when the name is not
            // found.
            managerType = assembly.GetType(IxdaVan.StringLookup.Decrypt("", 62943), false);
            // The wrapped Type is the only constructor argument.
            manager = Activator.CreateInstance(managerType, new object[] { type });
        }

        internal static CultureInfo UICulture
        {
            // Until a culture is set, the current UI culture is read on every access, so it
            // follows changes to the thread culture.
            get { if (null != uiCulture) return (uiCulture); else return (CultureInfo.CurrentUICulture); }
            set
            {
                if (null == value)
                    throw new ArgumentNullException("value");
                // The first non-null value wins and later sets return silently, but null still
                // throws.
                if (null != uiCulture)
                {
                    return;
                }
                uiCulture = value;
            }
        }
        private readonly Type managerType = null;
        private readonly object manager = null;
        private MethodInfo applyResourcesMethod = null;
        private MethodInfo getObjectMethod = null;
        private MethodInfo getStringMethod = null;

        internal void ApplyResources(object value, string objectName)
        {
            if (null == applyResourcesMethod)
            {
                // Matched by exact parameter types; GetMethod returns null when no such overload
                // exists.
                applyResourcesMethod = managerType.GetMethod("ApplyResources", new Type[] { typeof(object), typeof(string), typeof(CultureInfo) });
            }
            // Reflection Invoke wraps any exception thrown by the target in a
            // TargetInvocationException.
            applyResourcesMethod.Invoke(manager, new object[] { value, objectName, UICulture });
        }

        internal object GetObject(string name)
        {
            if (null == getObjectMethod)
            {
                getObjectMethod = managerType.GetMethod("GetObject", new Type[] { typeof(string), typeof(CultureInfo) });
            }
            return (getObjectMethod.Invoke(manager, new object[] { name, UICulture }));
        }

        internal string GetString(string name)
        {
            if (null == getStringMethod)
            {
                getStringMethod = managerType.GetMethod("GetString", new Type[] { typeof(string), typeof(CultureInfo) });
            }
            // The cast requires the target to return a string or null.
            return ((string)getStringMethod.Invoke(manager, new object[] { name, UICulture }));
        }
    }
}
