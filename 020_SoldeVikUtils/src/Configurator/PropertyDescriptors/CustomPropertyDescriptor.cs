namespace SoldeVik.Utils.Configurator.PropertyDescriptors
{
    using System;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// Base class describing a single custom property, with custom editor, converter and validator, if needed.
    /// </summary>
    /// <typeparam name="T">The underlying type of the property being decorated.</typeparam>
    public partial class CustomPropertyDescriptor<T> : PropertyDescriptor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomPropertyDescriptor{T}"/> class.
        /// </summary>
        /// <param name="name">The name of the property being decorated.</param>
        /// <param name="attrs">A colleciton of attributes for the property being decorated.</param>
        public CustomPropertyDescriptor(string name, Attribute[] attrs) 
            : base(name, attrs)
        {
            var attr = attrs.OfType<DefaultValueAttribute>().FirstOrDefault();
            if (attr != null)
            {
                Value = (T)attr.Value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomPropertyDescriptor{T}"/> class.
        /// </summary>
        /// <param name="name">The name of the property being decorated.</param>
        /// <param name="value">The initial value of the property.</param>
        /// <param name="attrs">A colleciton of attributes for the property being decorated.</param>
        public CustomPropertyDescriptor(string name, T value, Attribute[] attrs) 
            : this(name, attrs)
        {
            Value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomPropertyDescriptor{T}"/> class.
        /// </summary>
        /// <param name="propertyDescriptor">A <see cref="PropertyDescriptor"/> to use when determining the name and attributes of the property being decorated.</param>
        public CustomPropertyDescriptor(PropertyDescriptor propertyDescriptor) 
            : this(propertyDescriptor.Name, propertyDescriptor.Attributes.OfType<Attribute>().ToArray())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomPropertyDescriptor{T}"/> class.
        /// </summary>
        /// <param name="propertyDescriptor">A <see cref="PropertyDescriptor"/> to use when determining the name and attributes of the property being decorated.</param>
        /// <param name="value">The initial value of the property.</param>
        public CustomPropertyDescriptor(PropertyDescriptor propertyDescriptor, T value) 
            : this(propertyDescriptor.Name, value, propertyDescriptor.Attributes.OfType<Attribute>().ToArray())
        {
        }

        /// <summary>
        /// Gets the value of the property.
        /// </summary>
        protected T Value { get; set; }

        /// <summary>
        /// Returns whether resetting an object changes its value.
        /// </summary>
        /// <param name="component">The component to test for reset capability.</param>
        /// <returns>true if resetting the component changes its value; otherwise, false.</returns>
        public override bool CanResetValue(object component)
        {
            return this.AttributeArray.OfType<DefaultValueAttribute>().Any();
        }

        /// <summary>
        /// Gets the type of the component this property is bound to.
        /// </summary>
        public override Type ComponentType
        {
            get { return typeof(CustomPropertyDescriptor<T>); }
        }

        /// <summary>
        /// Gets the current value of the property on a component.
        /// </summary>
        /// <param name="component">The component with the property for which to retrieve the value.</param>
        /// <returns>The value of a property for a given component.</returns>
        public override object GetValue(object component)
        {
            return Value;
        }

        /// <summary>
        /// Gets a value indicating whether this property is read-only.
        /// </summary>
        public override bool IsReadOnly
        {
            get 
            { 
                var attr = this.AttributeArray.OfType<ReadOnlyAttribute>().FirstOrDefault();
                return attr != null && attr.IsReadOnly;
            }
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        public override Type PropertyType
        {
            get { return typeof(T); }
        }

        /// <summary>
        /// Resets the value for this property of the component to the default value.
        /// </summary>
        /// <param name="component">The component with the property value that is to be reset to the default value.</param>
        public override void ResetValue(object component)
        {
            var attribute = AttributeArray.OfType<DefaultValueAttribute>().FirstOrDefault();
            if (attribute != null)
            {
                SetValue(component, attribute.Value);
            }
        }

        /// <summary>
        /// Sets the value of the component to a different value. 
        /// This can only be done if IsReadOnly is false.
        /// </summary>
        /// <param name="component">The component with the property value that is to be set.</param>
        /// <param name="value">The new value.</param>
        public override void SetValue(object component, object value)
        {
            if (!Equals(Value, (T)value))
            {
                Value = (T)value;
                OnValueChanged(component, new PropertyChangedEventArgs(Name));
            }
        }

        /// <summary>
        /// Indicates whether or not the value of the property should be serialized.
        /// </summary>
        /// <param name="component">The component to test for serialization.</param>
        /// <returns>True if the value differs from the default value.</returns>
        public override bool ShouldSerializeValue(object component)
        {
            var attribute = AttributeArray.OfType<DefaultValueAttribute>().FirstOrDefault();
            return attribute != null && !Equals(Value, attribute.Value);
        }
    }
}
