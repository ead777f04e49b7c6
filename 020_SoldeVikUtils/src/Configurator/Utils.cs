using System;
using System.Linq;
using System.Reflection;

namespace SoldeVik.Utils.Configurator
{
    /// <summary>
    /// Helpers of the localizable attributes: a resource string by its key, and a member's attributes.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Gets the string that the resource class <paramref name="resourceManagerProvider"/> gives under
        /// <paramref name="resourceKey"/>; the key itself where the class has no such string.
        /// </summary>
        public static string sg(Type resourceManagerProvider, string resourceKey)
        {
            var property = resourceManagerProvider.GetProperty(resourceKey,
                BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return property == null ? resourceKey : (string)property.GetValue(null, null);
        }

        public static T[] GetAttributes<T>(MemberInfo member, bool inherit) where T : Attribute
        {
            return member.GetCustomAttributes(typeof(T), inherit).OfType<T>().ToArray();
        }
    }
}
