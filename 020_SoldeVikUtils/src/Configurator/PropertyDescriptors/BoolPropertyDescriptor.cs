namespace SoldeVik.Utils.Configurator.PropertyDescriptors
{
    using System.ComponentModel;
    using Converters;

    /// <summary>
    /// Describes a boolean property, shown with the configurator's own yes/no texts.
    /// </summary>
    public class BoolPropertyDescriptor : CustomPropertyDescriptor<bool>
    {
        public BoolPropertyDescriptor(PropertyDescriptor propertyDescriptor, bool value)
            : base(propertyDescriptor, value)
        {
        }

        public override TypeConverter Converter
        {
            get { return new CustomBooleanConverter(); }
        }
    }
}
