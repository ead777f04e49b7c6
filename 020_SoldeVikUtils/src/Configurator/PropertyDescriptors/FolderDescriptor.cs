namespace SoldeVik.Utils.Configurator.PropertyDescriptors
{
    using System;
    using System.ComponentModel;
    using Editors;
    using System.Windows.Forms;

    /// <summary>
    /// Describes a folder property that loads a folder browser as editor.
    /// </summary>
    public class FolderDescriptor : CustomPropertyDescriptor<string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FolderDescriptor"/> class.
        /// </summary>
        /// <param name="name">The name of the property being decorated.</param>
        /// <param name="value">The initial value of the property.</param>
        /// <param name="attrs">A collection of attributes for the property being decorated.</param>
        public FolderDescriptor(string name, string value, Attribute[] attrs)
            : base(name, value, attrs)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderDescriptor"/> class.
        /// </summary>
        /// <param name="propertyDescriptor">A <see cref="PropertyDescriptor"/> to use when determining the name and attributes of the property being decorated.</param>
        public FolderDescriptor(PropertyDescriptor propertyDescriptor)
            : base(propertyDescriptor)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderDescriptor"/> class.
        /// </summary>
        /// <param name="propertyDescriptor">A <see cref="PropertyDescriptor"/> to use when determining the name and attributes of the property being decorated.</param>
        /// <param name="value">The initial value of the property.</param>
        public FolderDescriptor(PropertyDescriptor propertyDescriptor, string value)
            : base(propertyDescriptor, value)
        {
        }

        /// <summary>
        /// Gets an editor of the specified type.
        /// </summary>
        /// <param name="editorBaseType">The base type for the editor.</param>
        /// <returns>An editor of the specified type or null if no editor of this type exist.</returns>
        public override object GetEditor(Type editorBaseType)
        {
            return new FolderEditor();
        }
    }
}
