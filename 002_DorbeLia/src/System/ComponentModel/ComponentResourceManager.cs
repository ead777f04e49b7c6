using System.Globalization;
using System.Resources;
using System.Reflection;
using System.Security.Permissions;

namespace System.ComponentModel
{
    /// <summary>
    ///      Resource manager that is tuned specifically for resources of components. This has enhanced features
    ///      for binding resources and applying them to properties. The method ApplyResources is the
    ///      most important addition.
    /// </summary>
    class ComponentResourceManager 
    {
        /// <summary>
        /// Shared by all instances. Once set through UICulture, it pins the lookup culture for
        /// every instance.
        /// </summary>
        private static CultureInfo neutralResourcesCulture;

        private readonly Type resourceSetType;
        private readonly object resourceManager;
        private MethodInfo applyResourcesMethod;
        private MethodInfo getObjectMethod;
        private MethodInfo getStringMethod;

        /// <summary>
        ///      Creates a new ResourceManager instance that can provide resources for this Type.  
        /// </summary>
        internal ComponentResourceManager(Type type) 
        {
            Assembly assembly = typeof(System.ComponentModel.Container).Assembly;
            resourceSetType = assembly.GetType("System.ComponentModel.ResourceSet");
            // Late-bound wrapper: the resource set type is resolved by name from the assembly that
            // defines Container. It is created with the component type as its only constructor
            // argument.
            resourceManager = Activator.CreateInstance(resourceSetType, new object[] { type});
        }

        /// <summary>
        ///      The culture that this resource manager is using to look up resources.
        /// </summary>
        internal static CultureInfo UICulture 
        {
            // Returns the pinned culture if one was set. Otherwise it returns the current thread's
            // UI culture, which is read on every call.
            get 
            {
               if (neutralResourcesCulture != null)
                   return neutralResourcesCulture;

                return CultureInfo.CurrentUICulture;
            }
            // Set-once: the first non-null value wins and later assignments are silently ignored.
            // Null throws even after a culture has been pinned.
            set 
            {
                if (value == null) 
                {
                    throw new ArgumentNullException("value");
               }

               if (neutralResourcesCulture != null)
                   return;

                 neutralResourcesCulture = value;
            }
        }

        /// <summary>
        ///      Applies resources named name to the given value. This searches the resource
        ///      set for a resource whose name matches the following pattern:
        ///      <code>objectName + "." + property-name</code>
        /// </summary>
        internal void ApplyResources(object value, string objectName) 
        {
            // The MethodInfo is looked up on first use and cached. Without locking, concurrent
            // first calls may both look it up, but they store an equivalent result.
            if (this.applyResourcesMethod == null) 
            {
                this.applyResourcesMethod = this.resourceSetType.GetMethod("ApplyResources", new Type[]{typeof(object), typeof(string), typeof(CultureInfo)});
            }
            MethodInfo applyResources = this.applyResourcesMethod;
            // UICulture is evaluated per call, so a culture pinned after construction still
            // applies. Exceptions thrown by the target arrive wrapped in
            // TargetInvocationException.
            applyResources.Invoke(this.resourceManager, new object[]{ value, objectName, UICulture});
        }

        /// <summary>
        ///      Returns the value of the specified resource.
        /// </summary>
        internal object GetObject(string name) 
        {
            if (this.getObjectMethod == null) 
            {
                this.getObjectMethod = this.resourceSetType.GetMethod("GetObject", new Type[]{typeof(string), typeof(CultureInfo)});
            }
            MethodInfo getObject = this.getObjectMethod;
            return getObject.Invoke(this.resourceManager, new object[]{ name, UICulture});
        }

        /// <summary>
        ///      Returns the value of the specified string resource.
        /// </summary>
        internal string GetString(string name) 
        {
            if (this.getStringMethod == null) 
            {
                this.getStringMethod = this.resourceSetType.GetMethod("GetString", new Type[]{typeof(string), typeof(CultureInfo)});
            }
            MethodInfo getString = this.getStringMethod;
            // A non-string result makes this cast throw InvalidCastException.
            return (string)getString.Invoke(this.resourceManager, new object[]{ name, UICulture});
        }
    }
}
