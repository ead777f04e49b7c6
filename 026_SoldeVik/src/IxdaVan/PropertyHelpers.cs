using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Utilities;

namespace IxdaVan
{
    /// <summary>Provides extension methods for working with properties.</summary>
    internal static class PropertyHelpers
    {
	#region Public Methods
        
        /// <summary>
        /// Gets the <see cref="PropertyInfo">property</see> represented by the specified
        /// <paramref name="property"/> expression.
        /// </summary>
        /// <typeparam name="TObject">The type of the object whose property is to be found.</typeparam>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="property">The expression representing a property.</param>
        /// <returns>The <see cref="PropertyInfo">property info</see>.</returns>
        public static PropertyInfo GetPropertyInfo<TObject, TProperty>(this Expression<Func<TObject, TProperty>> property) {
            if (property == default(Expression<Func<TObject, TProperty>>)) {
                throw new ArgumentNullException("property");
            }
            var unaryExperession = property.Body as UnaryExpression;
            if (unaryExperession != null) {
                var memberExpression1 = unaryExperession.Operand as MemberExpression;
                if (memberExpression1 != default(MemberExpression)) {
                    return (PropertyInfo)memberExpression1.Member;
                }
            }
            var memberExpression = property.Body as MemberExpression;
            if (memberExpression != default(MemberExpression)) {
                return (PropertyInfo)memberExpression.Member;
            }
            throw new ArgumentException(string.Format(Resources.ExpressionAccessorShouldBeAPropertyOrField, property));
        }

        /// <summary>Gets the default value for the specified <paramref name="property"/>.</summary>
        /// <param name="property">The property.</param>
        /// <param name="obj">The owning object.</param>
        /// <returns>
        /// The default value for the specified <paramref name="property"/>; or <c>null</c> if a
        /// default value cannot be determined for the specified <paramref name="property"/>.
        /// </returns>
        /// <remarks>
        /// <para>
        /// If the specified <paramref name="property"/> is annotated with a <see
        /// cref="DefaultValueAttribute"/>, then the value of the attribute is used as the default
        /// value of the property. 
        /// </para>
        /// <para>
        /// Otherwise, the default value of the <see cref="XtCustomizablePropertyAttribute"/> is
        /// converted to the type of the property. If that attribute has no default value and the
        /// type of the property is a value type, then the default value will be set to a new
        /// instance of the type using the default constructor. If the type of the property is not
        /// a value type, then the default value will be <c>null</c>.
        /// </para>
        /// <para>
        /// If the <see cref="XtCustomizablePropertyAttribute"/> names a static non-public getter
        /// method that exists on the owning object's type, the value returned by that method is
        /// used instead.
        /// </para>
        /// </remarks>
        public static object GetDefaultValue(this PropertyInfo property, object obj) {
            Type propertyType = property.PropertyType;
            Type type = obj.GetType();
            DefaultValueAttribute defaultValueAttribute = property.GetCustomAttribute<DefaultValueAttribute>();
            XtCustomizablePropertyAttribute customizablePropertyAttribute = property.GetCustomAttribute<XtCustomizablePropertyAttribute>();
            object value = defaultValueAttribute != default(DefaultValueAttribute) ?
                defaultValueAttribute.Value :
                propertyType.ConvertValue(customizablePropertyAttribute.DefaultValue ?? propertyType.GetDefaultValue());
            string text = customizablePropertyAttribute.DefaultValueGetterName;
            if (!string.IsNullOrEmpty(text)) {
                MethodInfo method = type.GetMethod(text, BindingFlags.Static | BindingFlags.NonPublic);
                if (method != default(MethodInfo)) {
                    value = method.Invoke(obj, null);
                }
            }
            return value;
        }
	#endregion

	#region Private Methods
        /// <summary>Gets the default value for the specified <paramref name="type"/>.</summary>
        /// <param name="type">The type to retrieve the default value of.</param>
        /// <returns>The default value of the type.</returns>
        private static object GetDefaultValue(this Type type) {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        /// <summary>Attempts to convert the specified source object to the specified type.</summary>
        /// <param name="type">The type of the target object.</param>
        /// <param name="value">The source object.</param>
        /// <returns>The converted value; or <c>null</c> if <paramref name="value"/> is <c>null</c>.</returns>
        /// <exception cref="ArgumentException">
        /// The value of <paramref name="value" /> cannot be converted to type specified by
        /// <paramref name="type"/>.
        /// </exception>
        private static object ConvertValue(this Type type, object value) {
            if (value == null) {
                return null;
            }
            Type destinationType = value.GetType();
            if (type != destinationType) {
                TypeConverter typeConverter = TypeDescriptor.GetConverter(destinationType);
                if (typeConverter.CanConvertTo(type)) {
                    return typeConverter.ConvertTo(value, type);
                }
                typeConverter = TypeDescriptor.GetConverter(type);
                if (typeConverter.CanConvertFrom(destinationType)) {
                    return typeConverter.ConvertFrom(value);
                }
                throw new ArgumentException(Resources.ValueCannotBeConverted, Resources.paramValue);
            }
            if (type.IsEnum) {
                return Enum.ToObject(type, value);
            }
            if (type == typeof(CultureInfo)) {
                return CultureInfo.CreateSpecificCulture(value.ToString());
            }
            return value;
        }
	#endregion
    }
}
