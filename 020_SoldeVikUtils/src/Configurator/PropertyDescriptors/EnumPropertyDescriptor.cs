namespace SoldeVik.Utils.Configurator.PropertyDescriptors
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using global::IxdaVan;

    /// <summary>
    /// Custom property descriptor for enums.
    /// </summary>
    /// <typeparam name="T">The Enum type.</typeparam>
    public class EnumPropertyDescriptor<T> : CustomPropertyDescriptor<T> where T : struct, IConvertible
    {
        private readonly ICollection<T> _enums;
        private readonly IDictionary<T, string> _dictionary;

        /// <summary>
        /// Initializes static members of the <see cref="EnumPropertyDescriptor{T}"/> class.
        /// </summary>
        static EnumPropertyDescriptor()
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException(Resource.EnumConverterTypeMustBeEnum);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumPropertyDescriptor{T}"/> class.
        /// </summary>
        /// <param name="name">The name of the property being decorated.</param>
        /// <param name="value">The initial value of the property.</param>
        /// <param name="attrs">A collection of attributes for the property being decorated.</param>
        public EnumPropertyDescriptor(string name, T value, Attribute[] attrs) 
            : base(name, value, attrs)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumPropertyDescriptor{T}"/> class.
        /// </summary>
        /// <param name="propertyDescriptor">A <see cref="PropertyDescriptor"/> to use when determining the name and attributes of the property being decorated.</param>
        public EnumPropertyDescriptor(PropertyDescriptor propertyDescriptor)
            : base(propertyDescriptor)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumPropertyDescriptor{T}"/> class.
        /// </summary>
        /// <param name="propertyDescriptor">A <see cref="PropertyDescriptor"/> to use when determining the name and attributes of the property being decorated.</param>
        /// <param name="value">The initial value of the property.</param>
        public EnumPropertyDescriptor(PropertyDescriptor propertyDescriptor, T value)
            : base(propertyDescriptor, value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumPropertyDescriptor{T}"/> class.
        /// </summary>
        /// <param name="name">The name of the property being decorated.</param> 
        /// <param name="value">The initial value of the property.</param>
        /// <param name="attrs">A collection of attributes for the property being decorated.</param>
        /// <param name="enums">Specifies the values that should be shown in the userinterface.</param>
        public EnumPropertyDescriptor(string name, T value, Attribute[] attrs, ICollection<T> enums) 
            : base(name, value, attrs)
        {
            _enums = enums;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumPropertyDescriptor{T}"/> class.
        /// </summary>
        /// <param name="propertyDescriptor">A <see cref="PropertyDescriptor"/> to use when determining the name and attributes of the property being decorated.</param>
        /// <param name="enums">Specifies the values that should be shown in the userinterface.</param>
        public EnumPropertyDescriptor(PropertyDescriptor propertyDescriptor, ICollection<T> enums)
            : base(propertyDescriptor)
        {
            _enums = enums;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumPropertyDescriptor{T}"/> class.
        /// </summary>
        /// <param name="propertyDescriptor">A <see cref="PropertyDescriptor"/> to use when determining the name and attributes of the property being decorated.</param>
        /// <param name="value">The initial value of the property.</param>
        /// <param name="enums">Specifies the values that should be shown in the userinterface.</param>
        public EnumPropertyDescriptor(PropertyDescriptor propertyDescriptor, T value, ICollection<T> enums)
            : base(propertyDescriptor, value)
        {
            _enums = enums;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumPropertyDescriptor{T}"/> class.
        /// </summary>
        /// <param name="name">The name of the property being decorated.</param> 
        /// <param name="value">The initial value of the property.</param>
        /// <param name="attrs">A collection of attributes for the property being decorated.</param>
        /// <param name="dic">Specifies the values that should be shown in the userinterface. Is key is abbreviart.</param>
        public EnumPropertyDescriptor(string name, T value, Attribute[] attrs, IDictionary<T, string> dic)
            : base(name, value, attrs)
        {
            _dictionary = dic;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumPropertyDescriptor{T}" /> class.
        /// </summary>
        /// <param name="propertyDescriptor">A <see cref="PropertyDescriptor" /> to use when determining the name and attributes of the property being decorated.</param>
        /// <param name="dic">Specifies the values that should be shown in the userinterface. Is key is abbreviart.</param>
        public EnumPropertyDescriptor(PropertyDescriptor propertyDescriptor, IDictionary<T, string> dic)
            : base(propertyDescriptor)
        {
            _dictionary = dic;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumPropertyDescriptor{T}" /> class.
        /// </summary>
        /// <param name="propertyDescriptor">A <see cref="PropertyDescriptor" /> to use when determining the name and attributes of the property being decorated.</param>
        /// <param name="value">The initial value of the property.</param>
        /// <param name="dic">Specifies the values that should be shown in the userinterface. Is key is abbreviart.</param>
        public EnumPropertyDescriptor(PropertyDescriptor propertyDescriptor, T value, IDictionary<T, string> dic)
            : base(propertyDescriptor, value)
        {
            _dictionary = dic;
        }

        /// <summary>
        /// Gets the type of the component this property is bound to.
        /// </summary>
        public override Type ComponentType
        {
            get { return typeof(EnumPropertyDescriptor<T>); }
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
                Value = (T)value;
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
            var attribute = this.AttributeArray.OfType<DefaultValueAttribute>().FirstOrDefault();
            return attribute == null ? false : !Value.Equals(attribute.Value);
        }

        /// <summary>
        /// Gets the <see cref="TypeConverter"/> used to convert the property to and from a string.
        /// </summary>
        public override TypeConverter Converter
        {
            get
            {
                if (_dictionary != null && _dictionary.Count > 0)
                {
                    return new EnumDictionaryConverter<T>(typeof(T), _dictionary);
                }

                if (_enums != null && _enums.Count > 0)
                {
                    return new EnumListConverter<T>(typeof(T), _enums);
                }

                return new EnumDescriptionConverter(typeof(T));
            }
           
        }
    }
}
