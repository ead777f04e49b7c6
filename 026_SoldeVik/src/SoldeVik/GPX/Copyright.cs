namespace SoldeVik.GPX
{
    using System;
    using System.Xml.Linq;
    using XmlAttribute = global::System.Xml.Linq.XAttribute;

    public sealed class Copyright : global::IxdaVan.IXmlPersistable
    {
        internal const string Tag = "copyright";

        /// <summary>
        /// Gets or sets copyright holder.
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// Gets or sets year of copyright.
        /// </summary>
        public int? Year { get; set; }

        /// <summary>
        /// Gets or sets link to external license.
        /// </summary>
        public string License { get; set; }

        public XElement Serialize(XNamespace ns = null)
        {
            var root = global::IxdaVan.GpxSchemaBuilder.CreateElement("copyright");
            return root;
        }

        public void Deserialize(XElement element)
        {
            if (element == null) return;
            if (!global::IxdaVan.XElementExtensions.DeserializeChild(element, "copyright")) return;

            XmlAttribute authorAttr = global::IxdaVan.XElementExtensions.GetAttribute(element, "author");
            this.Author = authorAttr == null ? null : authorAttr.Value;
            // Only the calendar year of the parsed date is kept, so a date falling in 2015 gives
            // 2015; when the helper returns null, Year becomes null.
            DateTime? yearDate = global::IxdaVan.XElementExtensions.GetDateTimeOrNull(element, "year");
            this.Year = yearDate.HasValue ? yearDate.Value.Year : (int?)null;
            this.License = global::IxdaVan.XElementExtensions.GetString(element, "license");
        }
    }
}
