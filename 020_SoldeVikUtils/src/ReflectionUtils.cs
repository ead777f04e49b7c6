using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace SoldeVik.Utils
{
    /// <summary>
    /// Reflection helpers of the configurator: property names from expressions, default values, setting values by name.
    /// </summary>
    public static class ReflectionUtils
    {
        public static string GetName<T>(Expression<Func<T>> expression)
        {
            return ((MemberExpression)expression.Body).Member.Name;
        }

        public static PropertyInfo GetProperty<TObject, TProperty>(TObject sample, Expression<Func<TObject, TProperty>> expression)
        {
            return (PropertyInfo)((MemberExpression)expression.Body).Member;
        }

        public static object GetDefaultValue(PropertyInfo propertyInfo)
        {
            var attribute = propertyInfo.GetCustomAttributes(typeof(DefaultValueAttribute), true).OfType<DefaultValueAttribute>().FirstOrDefault();
            return attribute == null ? null : attribute.Value;
        }

        public static object GetDefaultValue(PropertyDescriptor propertyDescriptor)
        {
            var attribute = propertyDescriptor.Attributes.OfType<DefaultValueAttribute>().FirstOrDefault();
            return attribute == null ? null : attribute.Value;
        }

        public static bool IsImplementationOfGeneric(Type type, Type genericTypeDefinition)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == genericTypeDefinition;
        }

        public static void SetValue(object obj, string propertyName, object value)
        {
            var property = obj.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public);
            if (property != null && property.CanWrite)
            {
                property.SetValue(obj, value, null);
            }
        }
    }
}
