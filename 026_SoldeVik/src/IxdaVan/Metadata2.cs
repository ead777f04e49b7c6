// ReSharper disable once CheckNamespace
namespace IxdaVan
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using SoldeVik.GPX;

    internal sealed class Metadata2 : IXmlPersistable
    {
        internal const string Tag = "metadata";

        /// <summary>
        /// Gets or sets name of GPX file.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets description of GPX file.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// person who wrote/created this GPX file
        /// </summary>
        public Person Author { get; set; }

        /// <summary>
        /// Copyright information.
        /// </summary>
        public Copyright Copyright { get; set; }

        /// <summary>
        /// Links to more information.
        /// </summary>
        public IList<Link> Links { get; set; }
        /// <summary>
        /// Gets or sets creation date of the element.
        /// </summary>
        public DateTime? Time { get; set; }

        /// <summary>
        /// Gets or sets keywords associated with this element. Separate with commas.
        /// </summary>
        public string Keywords { get; set; }

        /// <summary>
        /// Gets or sets bounding box of elements in GPX file.
        /// </summary>
        public Bounds Bounds { get; set; }

        public XElement Serialize(XNamespace ns = null)
        {
            var root = GpxSchemaBuilder.CreateElement("metadata");
            return root;
        }

        public void Deserialize(XElement element)
        {
            if (element == null) return;
            if (!XElementExtensions.DeserializeChild(element, "metadata")) return;

            this.Name = XElementExtensions.GetString(element, "name");
            this.Description = XElementExtensions.GetString(element, "desc");

            this.Author = XElementExtensions.DeserializeChild<Person>(element, "author");
            this.Copyright = XElementExtensions.DeserializeChild<global::SoldeVik.GPX.Copyright>(element, "copyright");

            var links = XElementExtensions.ChildrenNamed(element, "link").ToArray();
            this.Links = new List<Link>(links.Length);
            for (var i = 0; i < links.Length; i++)
            {
                var elementLink = links[i];
                var link = new global::SoldeVik.GPX.Link();
                link.Deserialize(elementLink);
                this.Links.Add(link);
            }

            this.Time = XElementExtensions.GetDateTimeOrNull(element, "time");
            this.Keywords = XElementExtensions.GetString(element, "keywords");
            this.Bounds = XElementExtensions.DeserializeChild<global::SoldeVik.GPX.Bounds>(element, "bounds");
        }
    }
}
