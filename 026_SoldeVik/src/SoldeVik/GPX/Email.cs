/*
 * Holds an email address split into an id part and a domain part, which Deserialize fills from
 * attributes of an XML element.
 */
namespace SoldeVik.GPX
{
    using System.Xml.Linq;

    public sealed class Email : global::IxdaVan.IXmlPersistable
    {
        internal const string Tag = "email";
        /// <summary>
        /// Gets or sets name id in email address.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets Domain (ex: gmail.com).
        /// </summary>
        public string Domain { get; set; }

        public XElement Serialize(XNamespace ns = null)
        {
            XElement root = global::IxdaVan.GpxSchemaBuilder.CreateElement("email");
            return root;
        }

        public void Deserialize(XElement element)
        {
            if (element == null) return;
            // Returns early, leaving Id and Domain untouched, when the helper check on the "email"
            // name fails.
            if (!global::IxdaVan.XElementExtensions.DeserializeChild(element, "email")) return;
            // Both values come from attributes of the element itself, not from child elements.
            this.Id = global::IxdaVan.XElementExtensions.GetAttribute(element, "id").Value;
            this.Domain = global::IxdaVan.XElementExtensions.GetAttribute(element, "domain").Value;
        }
    }
}
