using System;
using System.Linq;
using System.Reflection;
using System.Globalization;

namespace IxdaVan
{
    internal static class ConversionExtensions
    {
        //From dynamic to strong type conversion of extentsions methods
        /// <summary>
        /// Converts an object from one type to another type, often in situations where casting is not implicitly allowed by the language compiler.
        /// </summary>
        /// <typeparam name="T">The type to convert the object to.</typeparam>
        /// <param name="obj">The object to be converted.</param>
        /// <param name="format">An optional target format.</param>
        /// <returns>An object of the specified type with an equivalent value as that of the provided object.</returns>
        public static T ConvertTo<T>(this object obj, IFormatProvider format = null)
        {
            if (System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(T)).IsAssignableFrom(System.Reflection.IntrospectionExtensions.GetTypeInfo(obj.GetType())))
                return (T)obj;

            return format == null
                ? (T)System.Convert.ChangeType(obj, typeof(T), System.Globalization.CultureInfo.InvariantCulture)
                : (T)System.Convert.ChangeType(obj, typeof(T), format);
        }
    }
}
