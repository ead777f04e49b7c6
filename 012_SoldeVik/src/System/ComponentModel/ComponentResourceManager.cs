/*
 * Wraps a resource manager type that is loaded by name from the assembly containing Container. It
 * calls that type's ApplyResources, GetObject and GetString through reflection and passes a shared
 * UI culture on each call. Each instance looks up a MethodInfo on first use and reuses it
 * afterwards. The culture can be set only once; later non-null sets are ignored.
 */
namespace System.ComponentModel
{
    internal class ComponentResourceManager
    {
        /// <summary>
        /// Static, so one culture applies to every instance.
        /// </summary>
        private static System.Globalization.CultureInfo culture_;

        // Methods
        internal ComponentResourceManager(Type t)
        {
            System.Reflection.Assembly m_Assembly = typeof(Container).Assembly;
            // The type name comes from a shared string table; passing false makes GetType return
            // null instead of throwing when the type is absent.
            this.resourceReaderType_ = m_Assembly.GetType(App.Documents.StartupLoader.GetSharedString(9682), false);
            // The wrapped reader is created with t as its only constructor argument.
            this.resourceReader_ = Activator.CreateInstance(this.resourceReaderType_, new object[1] { t });
            
        }
        
        // Properties
        internal static System.Globalization.CultureInfo UICulture
        {
            get
            {
                // Until a culture has been set, falls back to the current thread's UI culture.
                return null != ComponentResourceManager.culture_ ? ComponentResourceManager.culture_ : System.Globalization.CultureInfo.CurrentUICulture;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                // Only the first assignment takes effect; null always throws, even after a culture
                // is set.
                if (ComponentResourceManager.culture_ != null)
                {
                    return;
                }
                ComponentResourceManager.culture_ = value;
            }
        }

        // Fields
        private readonly Type resourceReaderType_;
        private readonly object resourceReader_;
        private System.Reflection.MethodInfo methodApplyResources_;
        private System.Reflection.MethodInfo methodGetObject_;
        private System.Reflection.MethodInfo methodGetString_;

        internal void ApplyResources(object value, string objectName)
        {
            if (null == this.methodApplyResources_)
            {
                // The target must have an (object, string, CultureInfo) overload.
                this.methodApplyResources_ = this.resourceReaderType_.GetMethod("ApplyResources", new Type[] { typeof(object), typeof(string), typeof(System.Globalization.CultureInfo) });
            }
            this.methodApplyResources_.Invoke(this.resourceReader_, new object[] { value, objectName, ComponentResourceManager.UICulture });
        }

        internal object GetObject(string name)
        {
            if (null == this.methodGetObject_)
            {
                this.methodGetObject_ = this.resourceReaderType_.GetMethod("GetObject", new Type[] { typeof(string), typeof(System.Globalization.CultureInfo) });
            }
            object obj = this.methodGetObject_.Invoke(this.resourceReader_, new object[] { name, ComponentResourceManager.UICulture });
            return obj;
        }

        internal string GetString(string name)
        {
            if (null == this.methodGetString_)
            {
                this.methodGetString_ = this.resourceReaderType_.GetMethod("GetString", new Type[] { typeof(string), typeof(System.Globalization.CultureInfo) });
            }
            // The reflected result is cast, so a non-string return would throw here.
            string val = (string)this.methodGetString_.Invoke(this.resourceReader_, new object[] { name, ComponentResourceManager.UICulture });
            return val;
        }
    }
}
