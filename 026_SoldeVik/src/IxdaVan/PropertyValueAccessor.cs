namespace IxdaVan
{
    using System;
    using System.Linq.Expressions;
    using Expression = System.Linq.Expressions.Expression;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Represents an element that helps to access a dynamic path inside an item.
    /// </summary>
    internal sealed class PropertyValueAccessor : FrameworkElement
    {
        #region Statics
        /// <summary>
        /// Represents the dependency property for the property to search for.
        /// </summary>
        private static readonly DependencyProperty BindingValueProperty =
            DependencyProperty.Register("BindingValue", typeof(object), typeof(PropertyValueAccessor), null);

        /// <summary>
        /// Gets a safe value, whether DependencyProperty, Property, whatever.
        /// </summary>
        /// <param name="item">The item to get the value from.</param>
        /// <param name="textSearchPath">The path to the property to search for.</param>
        /// <returns>The value of the given path.</returns>
        public static object GetValueByPath(object item, string textSearchPath)
        {
            #region Execute
            if (item != null)
            {
                return CreateValueGetter(item.GetType(), textSearchPath)(item);
            }
            else
            {
                return null;
            }
            #endregion Execute
        }

        /// <summary>
        /// Creates a function to retrieve values from objects based on a type and a textSearchPath.
        /// </summary>
        /// <param name="itemType">The type to get the value from.</param>
        /// <param name="textSearchPath">The path to the property to search.</param>
        /// <returns>A function to retrieve values from objects based on a type and a textSearchPath.</returns>
        public static Func<object, object> CreateValueGetter(Type itemType, string textSearchPath)
        {
            #region Use binding
            if (!itemType.IsPublic)
            {
                return ((o) =>
                {
                    return GetValueObject(o, textSearchPath);
                });
            }

            if (textSearchPath != null && textSearchPath.IndexOfAny(new[] { '.', '[', ']', '(', ')', '@' }) > -1)
            {
                return ((o) =>
                {
                    return GetValueObject(o, textSearchPath);
                });
            }
            #endregion Use binding

            #region DataRow / TypeDescriptor
            // DataRow does not respond to reflection
            // And the reflection on TypeDescriptor ignores PropertyDescriptors on demand!
            if (typeof(System.Data.DataRow).IsAssignableFrom(itemType) || typeof(System.ComponentModel.ICustomTypeDescriptor).IsAssignableFrom(itemType))
            {
                return ((o) =>
                {
                    return GetValueObject(o, textSearchPath);
                });
            }
            #endregion DataRow / TypeDescriptor

            #region Expression tree building
            var dataSource = Expression.Parameter(itemType);

            Expression expression;
            if (string.IsNullOrEmpty(textSearchPath))
            {
                expression = dataSource;
            }
            else
            {
                try
                {
                    expression = Expression.PropertyOrField(dataSource, textSearchPath);
                }
                catch (ArgumentException)
                {
                    return (o) => null;
                }
            }
            var lambda = Expression.Lambda(expression, new[] { dataSource });

            // Compiling the resulting expression tree into a delegate for better performance
            var callable = lambda.Compile();
            #endregion Expression tree building

            #region Create retriever
            return (Func<object, object>)typeof(PropertyValueAccessor).GetMethod("ToUntypedFunc", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(new[] { itemType, lambda.Body.Type })
                                                                .Invoke(null, new[] { callable });
            #endregion Create retriever
        }

        /// <summary>
        /// Gets a safe value, whether DependencyProperty, Property, whatever.
        /// </summary>
        /// <param name="item">The item to get the value from.</param>
        /// <param name="textSearchBinding">The path to the property to search for defined as <see cref="Binding"/>.</param>
        /// <returns>The value of the given path.</returns>
        public static object GetBoundValue(object item, Binding textSearchBinding)
        {
            #region Execute
            return GetValueObject(item, textSearchBinding);
            #endregion Execute
        }

        /// <summary>
        /// Gets an object's value using a DependencyProperty, Property, Binding or some other complex property path an returns its value.
        /// </summary>
        /// <param name="item">The item to get the value from.</param>
        /// <param name="textSearchBinding">The path to the property to search for defined as <see cref="Binding"/>.</param>
        /// <returns>The object's value.</returns>
        private static object GetValueObject(object item, Binding textSearchBinding)
        {
            #region Execute
            object value = null;
            PropertyValueAccessor textSearchPathAccessor = new PropertyValueAccessor();
            try
            {
                textSearchPathAccessor.DataContext = item;
                BindingOperations.SetBinding(textSearchPathAccessor, BindingValueProperty, textSearchBinding);
                value = textSearchPathAccessor.GetValue(BindingValueProperty);
            }
            finally
            {
                textSearchPathAccessor.ClearValue(BindingValueProperty);
                BindingOperations.ClearBinding(textSearchPathAccessor, BindingValueProperty);
                textSearchPathAccessor.DataContext = null;
            }
            #endregion Execute

            #region Result
            return value;
            #endregion Result
        }

        /// <summary>
        /// Gets an object's value using a DependencyProperty, Property, Binding or some other complex property path an returns its value.
        /// </summary>
        /// <param name="item">The item to get the value from.</param>
        /// <param name="textSearchPath">The path to the property to search for.</param>
        /// <returns>The object's value.</returns>
        private static object GetValueObject(object item, string textSearchPath)
        {
            #region Execute
            object path = item;
            string text = textSearchPath;
            if (textSearchPath == null)
            {
                text = "(UnsetLabel)";
            }
            return GetValueObject(path, new Binding(text));
            #endregion Execute
        }

        /// <summary>
        /// Casts a generic func into a non-generic and typed func.
        /// </summary>
        /// <typeparam name="T">The input type.</typeparam>
        /// <typeparam name="TResult">The output type.</typeparam>
        /// <param name="func">The func to cast.</param>
        /// <returns>A typed non-generic func.</returns>
        private static Func<object, object> ToUntypedFunc<T, TResult>(Func<T, TResult> func)
        {
            return new Func<object, object>(o => func((T)o));
        }
        #endregion Statics
    }
}
