// ReSharper disable once CheckNamespace
namespace IxdaVan
{
    using System.Xml.Linq;
    using SoldeVik.GPX;

    internal sealed class Person : IXmlPersistable
    {
        /// <summary>
        /// Full name of user.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets person email.
        /// </summary>
        public Email Email { get; set; }
        /// <summary>
        /// Gets or sets hyperlink of user that can further describe person.
        /// </summary>
        public Link Link { get; set; }

        public XElement Serialize(XNamespace ns = null)
        {
            XElement root = GpxSchemaBuilder.CreateElement("author");
            return root;
        }

        public void Deserialize(XElement element)
        {
            if (element == null) return;
            this.Name = XElementExtensions.GetString(element, "name");
            this.Email = XElementExtensions.DeserializeChild<global::SoldeVik.GPX.Email>(element, "email");
            this.Link = XElementExtensions.DeserializeChild<global::SoldeVik.GPX.Link>(element, "link");
        }
    }
}
