/*
 * Models a hyperlink that converts both to XML and to a single string; string conversion uses a
 * mapper from the shared dataset factory singleton and falls back to treating the whole string as
 * Href when no mapper is available.
 */
namespace SoldeVik.GPX
{
    using System.Xml.Linq;
    using XmlAttribute = global::System.Xml.Linq.XAttribute;

    public sealed class Link : global::IxdaVan.IXmlPersistable, global::IxdaVan.IStringRoundTrip
    {
        internal const string Tag = "link";
        /// <summary>
        /// Gets or sets URL of hyperlink.
        /// </summary>
        public string Href { get; set; }

        /// <summary>
        /// Gets or sets text of hyperlink.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets mime type of content (image/jpeg).
        /// </summary>
        public string Type { get; set; }

        public XElement Serialize(XNamespace ns = null)
        {
            var root = global::IxdaVan.GpxSchemaBuilder.CreateElement("link");
            // The href attribute is always added, while text and type below become child elements
            // in namespace ns only when non-empty.
            root.Add(global::IxdaVan.GpxSchemaBuilder.CreateAttribute("href", this.Href));
            if (string.IsNullOrEmpty(this.Text) == false)
            {
                root.Add(global::IxdaVan.GpxSchemaBuilder.CreateElementInNamespaceWithValue(ns, "text", this.Text));
            }

            if (string.IsNullOrEmpty(this.Type) == false)
            {
                root.Add(global::IxdaVan.GpxSchemaBuilder.CreateElementInNamespaceWithValue(ns, "type", this.Type));
            }

            return root;
        }

        public void Deserialize(XElement element)
        {
            if (element == null) return;
            if (global::IxdaVan.XElementExtensions.DeserializeChild(element, "link") == false) return;

            // A missing href attribute yields a null Href, and the text and type children are read
            // by name from the same element.
            XmlAttribute hrefAttr = global::IxdaVan.XElementExtensions.GetAttribute(element, "href");
            this.Href = hrefAttr == null ? null : hrefAttr.Value;
            this.Type = global::IxdaVan.XElementExtensions.GetString(element, "type");
            this.Text = global::IxdaVan.XElementExtensions.GetString(element, "text");
        }

        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            var serializer = global::IxdaVan.GpxDatasetFactory.Instance.Create<Link>();
            // Without a mapper the string form is just Href, which FromString turns back into
            // Href, so Text and Type are lost on that path.
            if (serializer != null) return serializer.MapToString(this);
            return this.Href;
        }

        public void FromString(string str)
        {
            if (string.IsNullOrWhiteSpace(str)) return;
            var serializer = global::IxdaVan.GpxDatasetFactory.Instance.Create<Link>();

            // Href takes the raw string when there is no mapper or the mapper reports no match;
            // blank input was already skipped above and changes nothing.
            if (serializer == null || !serializer.MapMatches(this, str))
            {
                this.Href = str;
            }
        }
    }
}
