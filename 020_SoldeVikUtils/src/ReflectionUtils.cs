using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace SoldeVik.Utils.Configurator
{
    /// <summary>
    /// Reflection helpers of the configurator: property names from expressions, default values, setting values by name.
    /// </summary>
    public static class ReflectionUtils
    {
        public static string GetName<T>(Expression<Func<T>> expression)
        {
            // A value-type member read as object, () => (object)o.Member, comes wrapped in its conversion.
            return ((MemberExpression)((expression.Body as UnaryExpression)?.Operand ?? expression.Body)).Member.Name;
        }

        public static string GetPropertyName<TObject, TProperty>(Expression<Func<TObject, TProperty>> expression)
        {
            return ((MemberExpression)expression.Body).Member.Name;
        }

        /// <summary>
        /// The display name that the member's attribute gives, else null.
        /// </summary>
        public static string GetDisplayName(MemberInfo member)
        {
            return member.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName;
        }

        /// <summary>
        /// The description that the member's attribute gives, else null.
        /// </summary>
        public static string GetDescription(MemberInfo member)
        {
            return member.GetCustomAttribute<DescriptionAttribute>()?.Description;
        }

        /// <summary>
        /// The display name that the enum member's attribute gives, else the member's name.
        /// </summary>
        public static string GetEnumDisplayName(Enum value)
        {
            var attribute = GetEnumAttribute<DisplayNameAttribute>(value);
            return attribute == null ? value.ToString() : attribute.DisplayName;
        }

        /// <summary>
        /// The description that the enum member's attribute gives, else the member's name.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            var attribute = GetEnumAttribute<DescriptionAttribute>(value);
            return attribute == null ? value.ToString() : attribute.Description;
        }

        public static string GetEnumDisplayName<TEnum>(TEnum value) where TEnum : struct
        {
            return GetEnumDisplayName((Enum)(object)value);
        }

        public static string GetEnumDescription<TEnum>(TEnum value) where TEnum : struct
        {
            return GetEnumDescription((Enum)(object)value);
        }

        private static TAttribute GetEnumAttribute<TAttribute>(Enum value) where TAttribute : Attribute
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            return field == null ? null : field.GetCustomAttributes(typeof(TAttribute), false).OfType<TAttribute>().FirstOrDefault();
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
