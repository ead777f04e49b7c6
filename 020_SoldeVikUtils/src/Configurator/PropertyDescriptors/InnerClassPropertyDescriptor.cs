namespace SoldeVik.Utils.Configurator.PropertyDescriptors
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using global::IxdaVan;

    /// <summary>
    /// Describes an inner class property.
    /// </summary>
    /// <typeparam name="T">The inner class type.</typeparam>
    public class InnerClassPropertyDescriptor<T> : CustomPropertyDescriptor<DynamicObject<T>> where T : class
    {
        /// <summary>
        /// Gets the child properties.
        /// </summary>
        protected PropertyDescriptorCollection ChildProperties { get; private set; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="InnerClassPropertyDescriptor{T}"/> class.
        /// </summary>
        /// <param name="name">The name of the property being decorated.</param>
        /// <param name="attrs">A collection of attributes for the property being decorated.</param>
        public InnerClassPropertyDescriptor(string name, Attribute[] attrs) 
            : base(name, attrs)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InnerClassPropertyDescriptor{T}"/> class.
        /// </summary>
        /// <param name="name">The name of the property being decorated.</param>
        /// <param name="value">The initial value of the property.</param>
        /// <param name="attrs">A collection of attributes for the property being decorated.</param>
        public InnerClassPropertyDescriptor(string name, DynamicObject<T> value, Attribute[] attrs) 
            : base(name, value, attrs)
        {
            ChildProperties = value.GetProperties(attrs.ToArray());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InnerClassPropertyDescriptor{T}"/> class.
        /// </summary>
        /// <param name="propertyDescriptor">A <see cref="PropertyDescriptor"/> to use when determining the name and attributes of the property being decorated.</param>
        public InnerClassPropertyDescriptor(PropertyDescriptor propertyDescriptor) 
            : base(propertyDescriptor)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InnerClassPropertyDescriptor{T}"/> class.
        /// </summary>
        /// <param name="propertyDescriptor">A <see cref="PropertyDescriptor"/> to use when determining the name and attributes of the property being decorated.</param>
        /// <param name="value">The initial value of the property.</param>
        public InnerClassPropertyDescriptor(PropertyDescriptor propertyDescriptor, DynamicObject<T> value)
            : base(propertyDescriptor, value)
        {
            ChildProperties = value.GetProperties(propertyDescriptor.Attributes.OfType<Attribute>().ToArray());
        }

        /// <summary>
        /// Gets the type of the component this property is bound to.
        /// </summary>
        public override Type ComponentType
        {
            get { return typeof(InnerClassPropertyDescriptor<T>); }
        }

        /// <summary>
        /// Sets the value of the component to a different value. 
        /// This can only be done if IsReadOnly is false.
        /// </summary>
        /// <param name="component">The component with the property value that is to be set.</param>
        /// <param name="value">The new value.</param>
        public override void SetValue(object component, object value)
        {
            if (!Value.Equals(value))
            {
                Value = (DynamicObject<T>)value;
                OnValueChanged(component, new PropertyChangedEventArgs(Name));
            }
        }

        /// <summary>
        /// Indicates whether or not the value of the property should be serialized.
        /// </summary>
        /// <param name="component">The component to test for serialization.</param>
        /// <returns>True if the value of the component should be serialized.</returns>
        public override bool ShouldSerializeValue(object component)
        {
            return this.ChildProperties != null && this.ChildProperties.Cast<PropertyDescriptor>().Any(p => p.ShouldSerializeValue(component));
        }

        /// <summary>
        /// Gets the child properties of the inner class.
        /// </summary>
        /// <param name="instance">The instance of the inner class.</param>
        /// <param name="filter">The filter that should be used.</param>
        /// <returns>A <see cref="PropertyDescriptorCollection"/>, or an empty collection if no child properties are available.</returns>
        public override PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter)
        {
            return ChildProperties ?? new PropertyDescriptorCollection(null);
        }

        /// <summary>
        /// Gets the <see cref="TypeConverter"/> used to convert the property to and from a string.
        /// </summary>
        public override TypeConverter Converter
        {
            get
            {
                return new EmptyStringConverter();
            }
        }
    }
}
