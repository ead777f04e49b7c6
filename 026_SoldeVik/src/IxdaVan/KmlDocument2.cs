namespace IxdaVan
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using BriteTra.Executors.Kml;

    /// <summary>
    /// Class that represents the root of a KML document.
    /// </summary>
    internal class KmlDocument2 : IKmlContainer
    {
        /// <summary>
        /// Root element name for the KML document XML.
        /// </summary>
        private const string RootElementName = "kml";

        /// <summary>
        /// Namespace used for the KML document XML.
        /// </summary>
        private const string NamespaceName = "http://www.opengis.net/kml/2.2";

        /// <summary>
        /// Cached name of the element added to the root.
        /// </summary>
        private static readonly XName namespaceElementName = StringLookup.Lookup("", 61599);

        /// <summary>
        /// List of KML objects.
        /// </summary>
        private readonly List<KmlFeature> kmlFeatures;

        /// <summary>
        /// Container data structure.
        /// </summary>
        private IKmlContainer content;

        /// <summary>
        /// Initializes a new instance of the <see cref="KmlDocument2"/> class.
        /// </summary>
        internal KmlDocument2()
        {
            this.kmlFeatures = new List<KmlFeature>();
        }

        /// <summary>
        /// Gets a list of KML objects.
        /// </summary>
        /// <value>A list of KML objects.</value>
        public List<KmlFeature> Features2
        {
            get { return this.kmlFeatures; }
        }

        /// <summary>
        /// Gets the containers content.
        /// </summary>
        public IKmlContainer Content
        {
            get { return this.content; }
            private set { this.content = value; }
        }

        /// <summary>
        /// Gets the name of the container.
        /// </summary>
        public string Name
        {
            get { return null; }
        }

        List<KmlFeature> IKmlContainer.Features => Features2;

        string IKmlContainer.Title => Name;

        /// <summary>
        /// Sets up the instance properties based on the supplied KML document.
        /// </summary>
        /// <param name="kml">KML document to read.</param>
        internal virtual void FromElement(XDocument kml)
        {
            KmlFeature kmlFeature = null;

            // Check null argument
            if (kml == null)
            {
                throw new System.ArgumentNullException("kml");
            }

            // Check document root.
            if (kml.Root == null)
            {
                throw new System.ArgumentException("XDocument root cannot be null.");
            }

            XElement element = kml.Root;

            if (XmlExtensions.IsElementNamed(element, StringLookup.Lookup("", 58250)))
            {
                KmlDocument document = new KmlDocument();
                document.ReadFromXElement(element);
                kmlFeature = document.Children.FirstOrDefault();

                if (kmlFeature != null)
                {
                    KmlDocument childDocument = kmlFeature as KmlDocument;

                    if (childDocument != null)
                    {
                        kmlFeature.Parent = null;
                        this.Content = childDocument;
                    }
                    else
                    {
                        this.Content = document;
                    }
                }
            }
            else
            {
                kmlFeature = KmlFeature.ParseFeature(element, null);

                if (kmlFeature != null)
                {
                    if (kmlFeature is KmlDocument)
                    {
                        this.Content = (KmlDocument)kmlFeature;
                    }
                    else
                    {
                        KmlDocument emptyDocument = new KmlDocument();
                        emptyDocument.Children.Add(kmlFeature);
                        this.Content = emptyDocument;
                    }
                }
            }

            if (this.Content is KmlFeature)
            {
                this.Features2.Add((KmlFeature)this.Content);
            }
        }

        /// <summary>
        /// Returns an XML representation of the KML document for the the current instance. 
        /// </summary>
        /// <returns>An XML representation of the KML document for the the current instance.</returns>
        internal virtual XDocument ToXml()
        {
            XElement root = new XElement(StringLookup.Lookup("", 58250));

            root.Add(new XElement(namespaceElementName, StringLookup.Lookup("", 63299)));

            foreach (KmlFeature obj in this.Features2)
            {
                root.Add(obj.ToXElement());
            }

            return new XDocument(root);
        }
    }
}
