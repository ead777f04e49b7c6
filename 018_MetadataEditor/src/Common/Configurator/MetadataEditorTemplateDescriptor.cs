using System;
using System.ComponentModel;

using SoldeVik.Utils.Configurator.PropertyDescriptors;
using SoldeVik.Utils.Configurator;

namespace MetadataEditor.Common.Configurator
{
    /// <summary>
    /// <see cref="CustomPropertyDescriptor{T}"/> for <see cref="MetadataEditorTemplateConverter"/> usage
    /// </summary>
    public class MetadataEditorTemplateDescriptor : CustomPropertyDescriptor<string>
    {
        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="name">The property name</param>
        /// <param name="value">The property value</param>
        /// <param name="attrs">The property attributes</param>
        public MetadataEditorTemplateDescriptor(string name, string value, Attribute[] attrs) : base(name, value, attrs) { }

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="propertyDescriptor">The property descriptor</param>
        public MetadataEditorTemplateDescriptor(PropertyDescriptor propertyDescriptor) : base(propertyDescriptor) { }

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="propertyDescriptor">The property descriptor</param>
        /// <param name="value">The property value</param>
        public MetadataEditorTemplateDescriptor(PropertyDescriptor propertyDescriptor, string value) : base(propertyDescriptor, value) { }

        /// <summary>
        /// Returns <see cref="MetadataEditorTemplateConverter"/>
        /// </summary>
        public override TypeConverter Converter
        {
            get { return new MetadataEditorTemplateConverter(); }
        }
    }
}
