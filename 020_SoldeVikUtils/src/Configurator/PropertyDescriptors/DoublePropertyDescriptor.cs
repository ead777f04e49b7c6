namespace SoldeVik.Utils.Configurator.PropertyDescriptors
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using Converters;
    using PropertyValidation;

    /// <summary>
    /// Describes a double property.
    /// </summary>
    public class DoublePropertyDescriptor : CustomPropertyDescriptor<double>, IPropertyValidationErrorOccurred
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DoublePropertyDescriptor"/> class.
        /// </summary>
        /// <param name="name">The name of the property being decorated.</param>
        /// <param name="attrs">A collection of attributes for the property being decorated.</param>
        public DoublePropertyDescriptor(string name, Attribute[] attrs) 
            : base(name, attrs)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DoublePropertyDescriptor"/> class.
        /// </summary>
        /// <param name="name">The name of the property being decorated.</param>
        /// <param name="value">The initial value of the property.</param>
        /// <param name="attrs">A collection of attributes for the property being decorated.</param>
        public DoublePropertyDescriptor(string name, int value, Attribute[] attrs) 
            : base(name, value, attrs)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DoublePropertyDescriptor"/> class.
        /// </summary>
        /// <param name="propertyDescriptor">A <see cref="PropertyDescriptor"/> to use when determining the name and attributes of the property being decorated.</param>
        public DoublePropertyDescriptor(PropertyDescriptor propertyDescriptor) 
            : base(propertyDescriptor)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DoublePropertyDescriptor"/> class.
        /// </summary>
        /// <param name="propertyDescriptor">A <see cref="PropertyDescriptor"/> to use when determining the name and attributes of the property being decorated.</param>
        /// <param name="value">The initial value of the property.</param>
        public DoublePropertyDescriptor(PropertyDescriptor propertyDescriptor, double value)
            : base(propertyDescriptor, value)
        {
        }

        /// <summary>
        /// Gets the type of the component this property is bound to.
        /// </summary>
        public override Type ComponentType
        {
            get { return typeof(DoublePropertyDescriptor); }
        }

        /// <summary>
        /// Sets the value of the component to a different value. 
        /// This can only be done if IsReadOnly is false.
        /// </summary>
        /// <param name="component">The component with the property value that is to be set.</param>
        /// <param name="value">The new value.</param>
        public override void SetValue(object component, object value)
        {
            var val = (double)value;

            if (Math.Abs(Value - val) > double.Epsilon)
            {
                if (val < 0)
                {
                    OnPropertyValidationError(Name, string.Format(Resource.IntPropertyIsNegativeError, DisplayName));
                    return;
                }

                Value = val;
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
            var attribute = AttributeArray.OfType<DefaultValueAttribute>().FirstOrDefault();
            return attribute == null ? false : Math.Abs(Value - (double)attribute.Value) > double.Epsilon;
        }

        /// <summary>
        /// Gets the <see cref="TypeConverter"/> used to convert the property to and from a string.
        /// </summary>
        public override TypeConverter Converter
        {
            get
            {
                 return new CustomDoubleConverter();
            }
        }

        /// <summary>
        /// Occurs when a validation error has been detected (e.g. negative value when non-negative is expected).
        /// </summary>
        public event EventHandler<ValidationErrorEventArgs> PropertyValidationError;

        /// <summary>
        /// Raises the PropertyValidationError event.
        /// </summary>
        /// <param name="propertyName">The name of the property that failed validation.</param>
        /// <param name="message">The error message.</param>
        /// <param name="exception">The exception that has been raised that caused property validation to fail (optional).</param>
        protected virtual void OnPropertyValidationError(string propertyName, string message, Exception exception = null)
        {
            var tmp = PropertyValidationError;
            if (tmp != null)
            {
                tmp(this, new ValidationErrorEventArgs(propertyName, message, exception));
            }
        }
    }
}
