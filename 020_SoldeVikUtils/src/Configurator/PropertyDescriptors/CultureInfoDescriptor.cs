namespace SoldeVik.Utils.Configurator.PropertyDescriptors
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using Converters;

    /// <summary>
    /// Describes a CultureInfo property.
    /// </summary>
    public class CultureInfoDescriptor : CustomPropertyDescriptor<CultureInfo>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CultureInfoDescriptor"/> class.
        /// </summary>
        /// <param name="name">The name of the property being decorated.</param>
        /// <param name="value">The initial value of the property.</param>
        /// <param name="attrs">A collection of attributes for the property being decorated.</param>
        public CultureInfoDescriptor(string name, CultureInfo value, Attribute[] attrs) 
            : base(name, value, attrs)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CultureInfoDescriptor"/> class.
        /// </summary>
        /// <param name="propertyDescriptor">A <see cref="PropertyDescriptor"/> to use when determining the name and attributes of the property being decorated.</param>
        public CultureInfoDescriptor(PropertyDescriptor propertyDescriptor)
            : base(propertyDescriptor)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CultureInfoDescriptor"/> class.
        /// </summary>
        /// <param name="propertyDescriptor">A <see cref="PropertyDescriptor"/> to use when determining the name and attributes of the property being decorated.</param>
        /// <param name="value">The initial value of the property.</param>
        public CultureInfoDescriptor(PropertyDescriptor propertyDescriptor, CultureInfo value)
            : base(propertyDescriptor, value)
        {
        }


        /// <summary>
        /// Gets the <see cref="TypeConverter"/> used to convert the property to and from a string.
        /// </summary>
        public override TypeConverter Converter
        {
            get 
            { 
                return new CustomCultureInfoConverter();
            }
        }
    }
}
