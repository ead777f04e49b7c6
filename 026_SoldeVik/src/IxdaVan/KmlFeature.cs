namespace IxdaVan
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// A KML feature.
    /// </summary>
    internal abstract class KmlFeature : KmlElement {
        /// <summary>
        /// Feature XML element names.
        /// </summary>
        internal static readonly List<string> FeatureTags = new List<string> { StringLookup.Decrypt("", 58573), StringLookup.Decrypt("", 61920), StringLookup.Decrypt("", 60407), StringLookup.Decrypt("", 59038) };
        private const string NameTag = "name";
        private const string VisibilityTag = "visibility";
        private const string OpenTag = "open";
        private const string AddressTag = "address";
        private const string AddressDetailsTag = "AddressDetails";
        private const string SnippetTag = "Snippet";
        private const string DescriptionTag = "description";
        private const string StyleUrlTag = "styleUrl";
        private string name;
        private bool isVisible;
        private bool isOpen;
        private string address;
        private string styleUrl;
        private string description;
        private string snippet;
        private List<StyleBase> styles;
        private TimeValueBase extendedData;
        private KmlFeature parent;
        private SchemaElement schema;
        private List<SimpleData> schemaData;
        private ExtendedDataSection region;
        private List<SimpleArray> links;

        /// <summary>
        /// Initializes a new instance of the <see cref="KmlFeature"/> class.
        /// </summary>
        protected KmlFeature()
        {
            this.IsOpen = false;
            this.IsVisible = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KmlFeature"/> class.
        /// </summary>
        /// <param name="parent">The parent feature.</param>
        protected KmlFeature(KmlFeature parent)
            : this()
        {
            this.Parent = parent;
        }

        /// <summary>
        /// Gets or sets the feature name.
        /// </summary>
        internal string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the feature is visible.
        /// </summary>
        internal bool IsVisible
        {
            get { return this.isVisible; }
            set { this.isVisible = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the feature is open.
        /// </summary>
        internal bool IsOpen
        {
            get { return this.isOpen; }
            set { this.isOpen = value; }
        }

        /// <summary>
        /// Gets or sets the feature address.
        /// </summary>
        internal string Address
        {
            get { return this.address; }
            set { this.address = value; }
        }

        /// <summary>
        /// Gets or sets the feature text that is always written.
        /// </summary>
        internal string StyleUrl
        {
            get { return this.styleUrl; }
            set { this.styleUrl = value; }
        }

        /// <summary>
        /// Gets or sets the feature description.
        /// </summary>
        internal string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        /// <summary>
        /// Gets or sets the feature text that is written when not empty.
        /// </summary>
        internal string Snippet
        {
            get { return this.snippet; }
            set { this.snippet = value; }
        }

        /// <summary>
        /// Gets or sets a list of styles.
        /// </summary>
        internal List<StyleBase> Styles
        {
            get { return this.styles; }
            set { this.styles = value; }
        }

        /// <summary>
        /// Gets or sets a time-span or time-stamp.
        /// </summary>
        internal TimeValueBase ExtendedData
        {
            get { return this.extendedData; }
            set { this.extendedData = value; }
        }

        /// <summary>
        /// Gets or sets the parent feature.
        /// </summary>
        internal KmlFeature Parent
        {
            get { return this.parent; }
            set { this.parent = value; }
        }

        /// <summary>
        /// Gets the absolute name of this container/feature.
        /// </summary>
        public virtual string FullPath
        {
            get
            {
                if (this.Parent == null || this.Parent.FullPath == null)
                {
                    return this.Name;
                }

                return this.Parent.FullPath + StringLookup.Decrypt("", 63417) + this.Name;
            }
        }

        /// <summary>
        /// Gets or sets the base schema data.
        /// </summary>
        internal SchemaElement Schema
        {
            get { return this.schema; }
            set { this.schema = value; }
        }

        /// <summary>
        /// Gets or sets a list of fields in the extended schema data.
        /// </summary>
        internal List<SimpleData> SchemaData
        {
            get { return this.schemaData; }
            set { this.schemaData = value; }
        }

        /// <summary>
        /// Gets or sets custom extended data.
        /// </summary>
        internal ExtendedDataSection Region
        {
            get { return this.region; }
            set { this.region = value; }
        }

        /// <summary>
        /// Gets or sets a list of simple arrays.
        /// </summary>
        internal List<SimpleArray> Links
        {
            get { return this.links; }
            set { this.links = value; }
        }

        /// <summary>
        /// Checks if schema data exists.
        /// </summary>
        /// <returns>True if both basic and extended schema data exist; Otherwise, false.</returns>
        internal bool HasSchemaData
        {
            get
            {
                return this.Schema != null && this.SchemaData != null;
            }
        }

        /// <summary>
        /// Checks if custom extended data exists.
        /// </summary>
        /// <returns>True if custom extended data exists; Otherwise, false.</returns>
        internal bool HasRegionLevels
        {
            get
            {
                if (this.Region == null || this.Region.Links == null)
                {
                    return false;
                }

                return this.Region.Links.Count > 0;
            }
        }

        /// <summary>
        /// Checks if standard extended data exists.
        /// </summary>
        /// <returns>True if standard extended data exists; Otherwise, false.</returns>
        internal bool HasRegionBounds
        {
            get
            {
                if (this.Region == null || this.Region.DataItems == null)
                {
                    return false;
                }

                return this.Region.DataItems.Count > 0;
            }
        }

        /// <summary>
        /// Gets a list of text.
        /// </summary>
        /// <param name="element">An XML element.</param>
        /// <returns>A list of text, excluding child tags.</returns>
        private List<string> GetTextValues(XElement element)
        {
            List<string> list = new List<string>();

            foreach (XElement xe in element.Elements())
            {
                if (!string.IsNullOrEmpty(xe.Value))
                {
                    if (!xe.HasElements)
                    {
                        list.Add(xe.Value);
                    }
                }

                if (xe.HasElements)
                {
                    list.AddRange(this.GetTextValues(xe));
                }
            }

            return list;
        }

        /// <summary>
        /// Initializes this feature based on the given XML element.
        /// </summary>
        /// <param name="element">The XML element from which to parse the feature.</param>
        /// <exception cref="ArgumentException" />
        protected internal override void ReadFromXElement(XElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", 63541));
            }

            base.ReadFromXElement(element);

            List<XElement> xes;

            this.Name = element.GetStringValue(StringLookup.Decrypt("", 58096));
            this.IsVisible = element.GetBoolValue(StringLookup.Decrypt("", 57592)) ?? true;
            this.IsOpen = element.GetBoolValue(StringLookup.Decrypt("", 62208)) ?? false;
            this.Address = element.GetStringValue(StringLookup.Decrypt("", 62339));

            if (string.IsNullOrEmpty(this.Address))
            {
                this.Address = string.Empty;
                XElement addressDetails = element.FindElement(StringLookup.Decrypt("", 62774));

                if (addressDetails != null)
                {
                    List<string> strings = this.GetTextValues(addressDetails);
                    this.Address = string.Join(StringLookup.Decrypt("", 59818), strings.ToArray());
                }
            }

            this.StyleUrl = element.GetStringValue(StringLookup.Decrypt("", 61266));
            this.Description = element.GetStringValue(StringLookup.Decrypt("", 61988));
            this.Snippet = element.GetStringValue(StringLookup.Decrypt("", 63130));

            xes = element.WhereElementAmong(StyleBase.KnownTags).ToList();
            this.Styles = new List<StyleBase>(xes.Count);
            foreach (XElement xe in xes)
            {
                StyleBase snippet = StyleBase.Create(xe);

                if (snippet != null)
                {
                    this.Styles.Add(snippet);
                }
            }

            XElement timeElement = element.FindElementAmong(TimeValueBase.KnownTags);
            if (timeElement != null)
            {
                this.ExtendedData = TimeValueBase.Create(timeElement);
            }

            if (this.Schema != null)
            {
                this.SchemaData = new List<SimpleData>(this.Schema.Fields.Count);

                foreach (FieldDescriptor2 field in this.Schema.Fields)
                {
                    XElement xe = element.FindElement(field.Name);

                    if (xe != null)
                    {
                        SimpleData schemaData = new SimpleData
                        {
                            Name = field.Name,
                            Value = xe.Value,
                        };

                        this.SchemaData.Add(schemaData);
                    }
                }
            }

            XElement extendedDataElement = element.FindElement(StringLookup.Decrypt("", 58920));

            if (extendedDataElement != null)
            {
                this.Region = new ExtendedDataSection();
                this.Region.LoadFromXml(extendedDataElement);
            }
        }

        /// <summary>
        /// Saves this feature to an XML element.
        /// </summary>
        /// <returns>An XML element.</returns>
        protected internal override XElement ToXElement()
        {
            XElement element = base.ToXElement();

            if (!string.IsNullOrEmpty(this.Name))
            {
                element.Add(new XElement(StringLookup.Decrypt("", 58096), this.Name));
            }

            if (this.IsVisible)
            {
                element.Add(new XElement(StringLookup.Decrypt("", 57592), this.IsVisible));
            }

            if (this.IsOpen)
            {
                element.Add(new XElement(StringLookup.Decrypt("", 62208), this.IsOpen));
            }

            if (!string.IsNullOrEmpty(this.Address))
            {
                element.Add(new XElement(StringLookup.Decrypt("", 62339), this.Address));
            }

            element.Add(new XElement(StringLookup.Decrypt("", 61266), this.StyleUrl));

            if (!string.IsNullOrEmpty(this.Description))
            {
                element.Add(new XElement(StringLookup.Decrypt("", 61988), this.Description));
            }

            if (!string.IsNullOrEmpty(this.Snippet))
            {
                element.Add(new XElement(StringLookup.Decrypt("", 63130), this.Snippet));
            }

            if (this.Styles != null)
            {
                foreach (StyleBase snippet in this.Styles)
                {
                    element.Add(snippet.ToXElement());
                }
            }

            TimeValueBase time = this.ExtendedData;

            if (time != null)
            {
                element.Add(time.ToXElement());
            }

            if (this.HasSchemaData)
            {
                foreach (SimpleData schemaData in this.SchemaData)
                {
                    element.Add(schemaData.ToXml());
                }
            }

            if (this.HasRegionLevels || this.HasRegionBounds)
            {
                element.Add(
                    this.Region.ToXml()
                );
            }

            return element;
        }

        /// <summary>
        /// Gets a list of base schema data in the given feature's hierarchy.
        /// </summary>
        /// <param name="f">A KML feature.</param>
        /// <returns>The list of base schema data.</returns>
        protected static List<SchemaElement> CollectSchemas(KmlFeature f)
        {
            KmlDocument d = f as KmlDocument;

            while (d == null && f.Parent != null)
            {
                KmlDocument p = f.Parent as KmlDocument;
                f = f.Parent;

                if (p != null)
                {
                    d = p;
                }
            }

            if (d != null)
            {
                return d.Placemarks;
            }

            return new List<SchemaElement>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KmlFeature"/> class
        /// based on the given XML element.
        /// </summary>
        /// <param name="element">The XML element from which to parse the feature.</param>
        /// <param name="parent">The parent feature.</param>
        /// <returns>A feature.</returns>
        internal static KmlFeature ParseFeature(XElement element, KmlFeature parent)
        {
            KmlFeature feature = null;

            if (element.IsElementNamed(StringLookup.Decrypt("", 58573)))
            {
                feature = new KmlDocument(parent);
            }
            else if (element.IsElementNamed(StringLookup.Decrypt("", 61920)))
            {
                feature = new KmlFolder(parent);
            }
            else if (element.IsElementNamed(StringLookup.Decrypt("", 60407)))
            {
                feature = new Placemark(parent);
            }
            else if (element.IsElementNamed(StringLookup.Decrypt("", 59038)))
            {
                feature = new GroundOverlay(parent);
            }
            else if (parent != null)
            {
                List<SchemaElement> schemaList = CollectSchemas(parent);

                if (schemaList != null)
                {
                    if (schemaList.Count > 0)
                    {
                        foreach (SchemaElement schema in schemaList)
                        {
                            if (element.IsElementNamed(schema.Name))
                            {
                                if (string.Equals(schema.Parent, StringLookup.Decrypt("", 58573)))
                                {
                                    feature = new KmlDocument(parent);
                                    break;
                                }
                                else if (string.Equals(schema.Parent, StringLookup.Decrypt("", 61920)))
                                {
                                    feature = new KmlFolder(parent);
                                    break;
                                }
                                else if (string.Equals(schema.Parent, StringLookup.Decrypt("", 60407)))
                                {
                                    feature = new Placemark(parent)
                                    {
                                        Schema = schema
                                    };

                                    break;
                                }
                                else if (string.Equals(schema.Parent, StringLookup.Decrypt("", 59038)))
                                {
                                    feature = new GroundOverlay(parent);
                                    break;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            if (feature != null)
            {
                feature.ReadFromXElement(element);
            }

            return feature;
        }
    }
}
