/*
 * Wraps the framework's System.ComponentModel.ComponentResourceManager through reflection, so code
 * in this namespace can apply resources and read objects and strings without a compile-time
 * reference to that type. The constructor finds the framework type in the assembly that holds
 * ComponentModel.Container and creates an instance of it for the given type. Each method looks up
 * its MethodInfo on first use, caches it, and invokes it with the shared UICulture.
 */
#pragma warning disable 1591

namespace System.ComponentModel
{
    internal class ComponentResourceManager
    {
        /// <summary>
        /// Static, so one culture is shared by every instance; null means fall back to the current
        /// UI culture.
        /// </summary>
        static System.Globalization.CultureInfo uiCulture = null;

        readonly Type resManagerType;
        readonly object resManager;
        System.Reflection.MethodInfo methodApplyResources = null;
        System.Reflection.MethodInfo methodGetObject = null;
        System.Reflection.MethodInfo methodGetString = null;

        internal ComponentResourceManager(Type t)
        {
            const string TypeName = "System.ComponentModel.ComponentResourceManager";
            var systemsDll = typeof(ComponentModel.Container).Assembly;
            // Passing false makes GetType return null if the type is absent, and CreateInstance
            // then throws.
            this.resManagerType = systemsDll.GetType(TypeName, false);
            this.resManager = Activator.CreateInstance(resManagerType, new object[] { t });
        }
        internal static System.Globalization.CultureInfo UICulture
        {
            get => uiCulture ?? System.Globalization.CultureInfo.CurrentUICulture;
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                // Only the first assignment takes effect; later sets are silently ignored.
                if (uiCulture == null)
                    uiCulture = value;
            }
        }

        internal void ApplyResources(object value, string objectName)
        {
            // Lookup by exact parameter types runs once per instance; later calls reuse the cached
            // MethodInfo.
            if (methodApplyResources == null)
                methodApplyResources = this.resManagerType.GetMethod("ApplyResources", new Type[] { typeof(object),
                                                               typeof(string), typeof(System.Globalization.CultureInfo) });
            // Exceptions from the wrapped method arrive wrapped in TargetInvocationException.
            methodApplyResources.Invoke(resManager, new object[] { value, objectName, UICulture });
        }

        internal object GetObject(string name)
        {
            if (methodGetObject == null)
                methodGetObject = this.resManagerType.GetMethod("GetObject", new Type[] { typeof(string), typeof(System.Globalization.CultureInfo) });
            return methodGetObject.Invoke(resManager, new object[] { name, UICulture });
        }

        internal string GetString(string name)
        {
            if (methodGetString == null)
                methodGetString = this.resManagerType.GetMethod("GetString", new Type[] { typeof(string), typeof(System.Globalization.CultureInfo) });
            return (string)methodGetString.Invoke(resManager, new object[] { name, UICulture });
        }

    }

}
