using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.ComponentModel;

using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.PropertyDescriptors;
using System.ComponentModel.Design;

namespace MetadataEditor.Common.Configurator
{
    /// <summary>
    /// <see cref="CustomPropertyDescriptor{T}"/> for <see cref="MetadataTemplateCustomizerEditor"/> usage
    /// </summary>
    public class MetadataTemplateCustomizerDescriptor : CustomPropertyDescriptor<List<string>>
    {
        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="name">The property name</param>
        /// <param name="value">The property value</param>
        /// <param name="attrs">The property attributes</param>
        public MetadataTemplateCustomizerDescriptor(string name, List<string> value, Attribute[] attrs) : base(name, value, attrs) { }

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="propertyDescriptor">The property descriptor</param>
        public MetadataTemplateCustomizerDescriptor(PropertyDescriptor propertyDescriptor)
            : base(propertyDescriptor) { }

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="propertyDescriptor">The property descriptor</param>
        /// <param name="value">The property value</param>
        public MetadataTemplateCustomizerDescriptor(PropertyDescriptor propertyDescriptor, List<string> value) : base(propertyDescriptor, value) { }

        /// <summary>
        /// Custom value editor
        /// </summary>
        /// <param name="editorBaseType">Value editor type</param>
        /// <returns>The custom editor</returns>
        public override object GetEditor(Type editorBaseType)
        {
            var editorFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            if (string.IsNullOrEmpty(editorFolder))
            {
                throw new ApplicationException("Unable to locate MetadataEditor API directory");
            }

            var editorAssembly = Assembly.LoadFrom(Path.Combine(editorFolder, "MetadataEditorAPI.dll"));

            return Activator.CreateInstance(editorAssembly.GetType("MetadataEditor.Common.Configurator.MetadataTemplateCustomizerEditor"));
        }
    }
}
