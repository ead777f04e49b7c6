namespace SoldeVik.Utils.Configurator.PropertyDescriptors
{
    using System.ComponentModel;

    /// <summary>
    /// Describes the index of the XSL template that the HTML export uses.
    /// </summary>
    public class XslTemplatePropertyDescriptor : IntPropertyDescriptor
    {
        public XslTemplatePropertyDescriptor(PropertyDescriptor propertyDescriptor, int value)
            : base(propertyDescriptor, value)
        {
        }
    }
}
