using System;

using SoldeVik.Utils.Configurator.PropertyDescriptors;
using System.ComponentModel;

namespace MetadataEditor.Common.Configurator
{
    /// <summary>
    /// The <see cref="CustomPropertyDescriptor{T}"/> for <see cref="MetadataStandardConverter"/>
    /// </summary>
    public class MetadataStandardDescriptor : CustomPropertyDescriptor<string>
    {
        /// <summary>
        /// The consctructor
        /// </summary>
        public MetadataStandardDescriptor(string name, string value, Attribute[] attrs) : base(name, value, attrs) { }

        /// <summary>
        /// The consctructor
        /// </summary>
        public MetadataStandardDescriptor(PropertyDescriptor propertyDescriptor) : base(propertyDescriptor) { }

        /// <summary>
        /// The consctructor
        /// </summary>
        public MetadataStandardDescriptor(PropertyDescriptor propertyDescriptor, string value) : base(propertyDescriptor, value) { }

        /// <summary>
        /// Always returns false
        /// </summary>
        /// <returns>false</returns>
        public override bool CanResetValue(object component)
        {
            return false;
        }

        /// <summary>
        /// Does nothing
        /// </summary>
        public override void ResetValue(object component)
        {
            // do not allow 
        }

        /// <summary>
        /// The value serialization ruler
        /// </summary>
        /// <returns>false</returns>
        public override bool ShouldSerializeValue(object component)
        {
            return false; // value should not be saved
        }

        /// <summary>
        ///  Returns <see cref="MetadataStandardConverter"/>
        /// </summary>
        public override TypeConverter Converter
        {
            get { return new MetadataStandardConverter(); }
        }
    }
}
