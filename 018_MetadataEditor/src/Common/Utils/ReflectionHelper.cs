using System;
using System.Reflection;
using SoldeVik.IxdaVan.Logging;

namespace MetadataEditor.Common.Utils
{
    /// <summary>
    /// A handy class of extended static methods for making the System.Reflect namespace easier to use.  Not all 
    /// methods are implemented, since I wasn't looking to use it for that before.
    /// 
    /// Yes this class abstracts away much of the power of reflection to be easier to use and re-use.  
    /// Extended to assist in debugging: logs all exceptions and rethrows for consistent handling.
    /// </summary>
    public static class ReflectionHelper
    {
        private const BindingFlags BINDING = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Retrieves the value of a private or public non static field in the given instance.
        /// </summary>
        /// <param name="instance">The instance of the object to call the property GET method on.</param>
        /// <param name="fieldName">The name of the field to retrieve the value for.</param>
        /// <returns>The value of the given field.</returns>
        public static object GetFieldValue(object instance, string fieldName)
        {
            if (instance == null) throw new ArgumentNullException("instance");
            if (fieldName == null) throw new ArgumentNullException("fieldName");

            var type = instance.GetType();
            try { return type.GetField(fieldName, BINDING).GetValue(instance); }
            catch (Exception e)
            {
                Logger.Error(e, "ReflectionHelper.GetFieldValue() for {0} on {1}", fieldName, type.FullName);
                throw e;
            }
        }

        /// <summary>
        /// Sets the value of a private or public non static field in the given instance.
        /// </summary>
        /// <param name="instance">The object to set the field value on</param>
        /// <param name="fieldName">The field to set the value for</param>
        /// <param name="value">The value to set on the given field</param>
        public static void SetFieldValue(object instance, string fieldName, object value)
        {
            if (instance == null) throw new ArgumentNullException("instance");
            if (fieldName == null) throw new ArgumentNullException("fieldName");

            var type = instance.GetType();
            try { type.GetField(fieldName, BINDING).SetValue(instance, value); }
            catch (Exception e)
            {
                Logger.Error(e, "ReflectionHelper.SetFieldValue() for {0} on {1}", fieldName, type.FullName);
                throw e;
            }
        }

        /// <summary>
        /// Calls a private or public non static method in the given instance.
        /// </summary>
        /// <param name="instance">The object to invoke the method on.</param>
        /// <param name="methodName">The name of the method to invoke</param>
        public static object InvokeMethod(object instance, string methodName)
        {
            if (instance == null) throw new ArgumentNullException("instance");
            if (methodName == null) throw new ArgumentNullException("methodName");

            var type = instance.GetType();
            try { return type.GetMethod(methodName, BINDING).Invoke(instance, new object[] { }); }
            catch (Exception e)
            {
                Logger.Error(e, "ReflectionHelper.InvokeMethod() for {0} on {1}", methodName, type.FullName);
                throw e;
            }
        }

        /// <summary>
        /// Calls a private or public non static method in the given instance.  Only matches the given types, 
        /// so make sure that you're passing the types of the objects in the order they should be matched as well.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="methodName"></param>
        /// <param name="parameters"></param>
        public static object InvokeMethod(object instance, string methodName, params object[] parameters)
        {
            var type = instance.GetType();
            try
            {
                var types = new Type[parameters.Length];
                for (var i = 0; i < parameters.Length; i++)
                    types[i] = parameters[i].GetType();

                return type
                    .GetMethod(methodName, BINDING, null, types, null)
                    .Invoke(instance, parameters);
            }
            catch (Exception e)
            {
                Logger.Error(e, "ReflectionHelper.InvokeMethod() for {0} on {1}", methodName, type.FullName);
                throw e;
            }
        }

        /// <summary>
        /// Safely calls a private or public non static method in the given instance.
        /// Returns null if the method invocation fails.
        /// </summary>
        /// <param name="instance">The object to invoke the method on.</param>
        /// <param name="methodName">The name of the method to invoke</param>
        public static object SafeInvokeMethod(object instance, string methodName)
        {
            try
            {
                return InvokeMethod(instance, methodName);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Calls a private or public non static method in the given instance.  Only matches the given types, 
        /// so make sure that you're passing the types of the objects in the order they should be matched as well.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="methodName"></param>
        /// <param name="parameters"></param>
        public static object SafeInvokeMethod(object instance, string methodName, params object[] parameters)
        {
            try
            {
                return InvokeMethod(instance, methodName, parameters);
            }
            catch
            {
                return null;
            }
        }
    }
}
