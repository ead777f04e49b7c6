using System.Linq;
using System.Xml.Linq;
using IxdaVan;

namespace SoldeVik.GPX
{
    /// <summary>
    /// Represents a gpx extension
    /// </summary>
    public abstract class GpxExtension
    {
        /// <summary>
        /// The extension namespace
        /// </summary>
        public abstract string Namespace { get; }

        /// <summary>
        /// The extension schema URL
        /// </summary>
        public abstract string SchemaURL { get; }

        /// <summary>
        /// The extension alias for the namespace (must be unique across all namespaces)
        /// </summary>
        public abstract string Alias { get; }

        /// <summary>
        /// The extension element tag to use
        /// </summary>
        public abstract string Tag { get; }

        /// <summary>
        /// The attributes held by this extension
        /// </summary>
        public abstract GpxAttributeDescriptor[] Attributes { get; }

        internal XElement WriteAttributes(object[] tginfo)
        {
            var el = new XElement(XNamespace.Get(Namespace) + Tag);
            for (int i = 0; i < Attributes.Length; i++)
            {
                var type = Attributes[i];
                object val = tginfo[i];
                if (val != null && (!(val is string) || !string.IsNullOrEmpty((string)val))) // skip nulls and empty strings
                    el.Add(type.ToElements(val));
            }
            return el;
        }


        internal bool HasChildElements(XElement element)
        {
            if (element == null) return false;
            var extension = XElementExtensions.FirstChild(element, IsExtensionElement);
            if (extension == null) return false;
            return extension.HasElements;
        }

        internal object[] ReadAttributes(XElement element)
        {
            var extension = XElementExtensions.FirstChild(element, IsExtensionElement);
            if (extension == null) return null;
            var attributeValues = Attributes.Select(el => el.ReadValue(extension)).ToArray();
            return attributeValues;
        }

        /// <summary>
        /// Creates a new attribute type instance
        /// </summary>
        protected static GpxAttributeDescriptor CreateAttr<T>(string name, FieldInfo fieldInfo, string ns)
        {
            return new TypedGpxAttribute<T>() { Name = name, NamespaceUri = ns, Field = fieldInfo };
        }

        private bool IsExtensionElement(XElement element)
        {
            return element.Name.NamespaceName == Namespace && element.Name.LocalName == Tag;
        }
    }
}
