namespace SoldeVik.Utils.Configurator.PropertyDescriptors
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// Describes a Color property.
    /// </summary>
    public class ColorPropertyDescriptor : CustomPropertyDescriptor<Color>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ColorPropertyDescriptor"/> class.
        /// </summary>
        /// <param name="name">The name of the property being decorated.</param>
        /// <param name="attrs">A collection of attributes for the property being decorated.</param>
        public ColorPropertyDescriptor(string name, Attribute[] attrs)
            : base(name, attrs)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorPropertyDescriptor"/> class.
        /// </summary>
        /// <param name="name">The name of the property being decorated.</param>
        /// <param name="value">The initial value of the property.</param>
        /// <param name="attrs">A collection of attributes for the property being decorated.</param>
        public ColorPropertyDescriptor(string name, Color value, Attribute[] attrs) 
            : base(name, value, attrs)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorPropertyDescriptor"/> class.
        /// </summary>
        /// <param name="propertyDescriptor">A <see cref="PropertyDescriptor"/> to use when determining the name and attributes of the property being decorated.</param>
        public ColorPropertyDescriptor(PropertyDescriptor propertyDescriptor)
            : base(propertyDescriptor)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorPropertyDescriptor"/> class.
        /// </summary>
        /// <param name="propertyDescriptor">A <see cref="PropertyDescriptor"/> to use when determining the name and attributes of the property being decorated.</param>
        /// <param name="value">The initial value of the property.</param>
        public ColorPropertyDescriptor(PropertyDescriptor propertyDescriptor, Color value)
            : base(propertyDescriptor, value)
        {
        }

        /// <summary>
        /// Gets the type of the component this property is bound to.
        /// </summary>
        public override Type ComponentType
        {
            get { return typeof(ColorPropertyDescriptor); }
        }

        /// <summary>
        /// Sets the value of the component to a different value. 
        /// This can only be done if IsReadOnly is false.
        /// </summary>
        /// <param name="component">The component with the property value that is to be set.</param>
        /// <param name="value">The new value.</param>
        public override void SetValue(object component, object value)
        {
            if (Value != (Color)value)
            {
                Value = ColorToKnownColor((Color)value);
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
            return attribute == null ? false : Value != (Color)attribute.Value;
        }

        private Color ColorToKnownColor(Color color)
        {
            foreach (var tmpKnownColour in Enum.GetValues(typeof(KnownColor)))
            {
                var cr = Color.FromKnownColor((KnownColor)tmpKnownColour);
                if (color.ToArgb() == cr.ToArgb())
                {
                    return cr;
                }
            }

            return color;
        }
    }
}
