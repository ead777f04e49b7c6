/*
 * Base class for GPX objects such as waypoints or tracks. It holds their common text fields, links
 * and per-object value arrays, and turns extension data to and from XML. The constructor copies
 * the attribute arrays and link slots from a SchemaDefinition. Derived classes override Serialize
 * and Deserialize and call the protected link and extension helpers. Values and the two field
 * lists flatten service, attribute and extension data into single lists. Extension data is kept as
 * two parallel flat lists, ExtensionAttributes and ExtensionValues, which DeserializeExtensions
 * fills one extension at a time and SerializeExtensions slices again by each extension's attribute
 * count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using global::IxdaVan;


namespace SoldeVik.GPX
{
    /// <summary>
    /// Derived types supply the XML tag through ElementTag and the kind of object through
    /// FeatureType, which SerializeExtensions uses to look up the extensions to write.
    /// </summary>
    public abstract class GpxFeature : IXmlPersistable, IGpxFeature
    {

        /// <summary>
        /// Array of GPX extensions
        /// </summary>
        private readonly GpxExtension[] _extensions;

        /// <summary>
        /// Collection of the gpx attributes mapped to the current gpx object.
        /// </summary>
        private GpxAttribute[] _mainAttributes;

        /// <summary>
        /// Collection of part of widely used gpx component extension.
        /// </summary>
        private GpxAttribute[] _additionalAttributes;

        /// <summary>
        /// Collection of the gpx attributes not mapped to the current gpx object.
        /// </summary>
        private GpxAttribute[] _linkAttributes;

        /// <summary>
        /// the main ID of the gpx object.
        /// </summary>
        private int _id;


        /// <summary>
        /// the main name of the gpx object.
        /// </summary>
        private string _name;


        /// <summary>
        /// the main description of the gpx object.
        /// </summary>
        private string _description;


        /// <summary>
        /// the main comment of the gpx object.
        /// </summary>
        private string _comment;


        /// <summary>
        /// the main source of the gpx object.
        /// </summary>
        private string _source;


        /// <summary>
        /// the main type of the gpx object.
        /// </summary>
        private string _type;


        /// <summary>
        /// the main links of the gpx object.
        /// </summary>
        private IList<Link> _links;


        /// <summary>
        /// the object values .
        /// </summary>
        private object[] _objectValues;

        /// <summary>
        /// list of the extension values.
        /// </summary>
        private List<object> _extensionValues;


        /// <summary>
        /// list of the extension attributes.
        /// </summary>
        private List<GpxAttributeDescriptor> _extensionAttributes;

        /// <summary>
        /// array of the service values.
        /// </summary>
        private object[] _serviceValues;


        /// <summary>
        /// collection of the gpx service fields.
        /// </summary>
        private FieldInfo[] _serviceFields;

        /// <summary>
        /// gets the gpx element tag name
        /// </summary>
        protected abstract string ElementTag { get; }


        public abstract GpxFeatureType FeatureType { get; }

        /// <summary>
        /// Initialize gpx object
        /// </summary>
        public GpxFeature(SchemaDefinition schemaDefinition)
        {
            // The check comes before any schema member is read, so a null schema fails with
            // ArgumentNullException rather than NullReferenceException.
            if (schemaDefinition == null)
            {
                throw new ArgumentNullException(nameof(schemaDefinition));
            }

            ServiceFields = schemaDefinition.ServiceFields;
            _mainAttributes = schemaDefinition.MainAttributes;
            AdditionalAttributes = schemaDefinition.AdditionalAttributes;

            // Links gets one slot per link attribute. For example, two link attributes give a
            // two-element array of nulls. It is a fixed-size array, so callers may assign by index
            // but not add. With no link attributes Links stays null, and both link helpers then do
            // nothing.
            var linkAttributes = schemaDefinition.LinkAttributes;
            _linkAttributes = schemaDefinition.LinkAttributes;
            if (linkAttributes != null)
            {
                Links = new Link[linkAttributes.Length];
            }

            _extensions = schemaDefinition.Extensions;
        }

        #region Attributes

        internal GpxAttribute[] MainAttributes
        {
            get => _mainAttributes;
            set => _mainAttributes = value;
        }


        internal GpxAttribute[] AdditionalAttributes
        {
            get => _additionalAttributes;
            set => _additionalAttributes = value;
        }


        internal GpxAttribute[] LinkAttributes
        {
            get => _linkAttributes;
            set => _linkAttributes = value;
        }


        /// <summary>
        /// Both arrays must be set, because their lengths are read directly. Link and extension
        /// attributes are not counted.
        /// </summary>
        internal int AttributeCount => MainAttributes.Length + AdditionalAttributes.Length;


        /// <summary>
        /// Main attributes are searched first, then additional ones. The first attribute whose name
        /// matches exactly wins, and a name that is not found is ignored. The new length is written
        /// to the FieldInfo of that attribute object, not to a copy.
        /// </summary>
        internal void SetAttributeLength(string name, int value)
        {
            var attribute = _mainAttributes.FirstOrDefault(a => a.Name == name);
            var attribute2 = attribute ?? AdditionalAttributes.FirstOrDefault(a => a.Name == name);

            if (attribute2 == null)
            {
                return;
            }
            attribute2.Field.Length = value;
        }

        #endregion

        public int ID
        {
            get => _id;
            set => _id = value;
        }

        /// <summary>
        /// A new list is built on every call, in the order service, object, extension. A null group
        /// is skipped, so the values that come after it move to lower positions.
        /// </summary>
        public virtual IReadOnlyList<object> Values
        {
            get
            {
                var values = new List<object>();

                if (ServiceValues != null)
                {
                    values.AddRange(ServiceValues);
                }

                if (ObjectValues != null)
                {
                    values.AddRange(ObjectValues);
                }

                if (ExtensionValues != null)
                {
                    values.AddRange(ExtensionValues);
                }

                return values;
            }
        }

        /// <summary>
        /// Service fields come first, then the fields of the main attributes.
        /// </summary>
        public virtual IReadOnlyList<FieldInfo> BasicFields
        {
            get
            {
                var fields = new List<FieldInfo>();

                if (ServiceFields != null)
                {
                    fields.AddRange(ServiceFields);
                }

                if (ObjectMainAttributes != null)
                {
                    fields.AddRange(ObjectMainAttributes.Select(a => a.Field));
                }
                return fields;
            }
        }

        /// <summary>
        /// Additional and link attribute fields come through ObjectAdditionalAttributes, and
        /// extension descriptor fields follow them.
        /// </summary>
        public virtual IReadOnlyList<FieldInfo> AdditionalFields
        {
            get
            {
                var fields = new List<FieldInfo>();

                if (ObjectAdditionalAttributes != null)
                {
                    fields.AddRange(ObjectAdditionalAttributes.Select(a => a.Field));
                }

                if (ExtensionAttributes != null)
                {
                    fields.AddRange(ExtensionAttributes.Select(a => a.Field));
                }
                return fields;
            }
        }

        public string Name
        {
            get => _name;
            set => _name = value;
        }


        public string Description
        {
            get => _description;
            set => _description = value;
        }


        public string Comment
        {
            get => _comment;
            set => _comment = value;
        }


        public string Source
        {
            get => _source;
            set => _source = value;
        }


        public string Type
        {
            get => _type;
            set => _type = value;
        }


        public IList<Link> Links
        {
            get => _links;
            set => _links = value;
        }


        public virtual object[] ObjectValues
        {
            get => _objectValues;
            set => _objectValues = value;
        }


        public GpxAttribute[] ObjectMainAttributes => MainAttributes;


        /// <summary>
        /// With no link attributes the AdditionalAttributes array itself is returned. Otherwise a
        /// new array is built with the link attributes appended. For example, 3 additional and 2
        /// link attributes give 5 entries.
        /// </summary>
        public GpxAttribute[] ObjectAdditionalAttributes
        {
            get
            {
                var attributes = _linkAttributes;

                if ((attributes == null) || (attributes.Length == 0))
                {
                    return AdditionalAttributes;
                }
                return AdditionalAttributes
                    .Concat((IEnumerable<GpxAttribute>)_linkAttributes)
                    .ToArray();

            }
        }


        public List<object> ExtensionValues
        {
            get => _extensionValues;
            set => _extensionValues = value;
        }


        public List<GpxAttributeDescriptor> ExtensionAttributes
        {
            get => _extensionAttributes;
            protected set => _extensionAttributes = value;
        }


        public virtual object[] ServiceValues
        {
            get => _serviceValues;
            set => _serviceValues = value;
        }


        public FieldInfo[] ServiceFields
        {
            get => _serviceFields;
            set => _serviceFields = value;
        }
        /// <summary>
        /// The base version returns only an empty element named by ElementTag in the given
        /// namespace. Overrides add the children.
        /// </summary>
        public virtual XElement Serialize(XNamespace ns = null)
        {
            return GpxSchemaBuilder.CreateElementInNamespace(ns, ElementTag);
        }

        public virtual void Deserialize(XElement element)
        {
        }


        protected void SerializeLinks(XElement parent, XNamespace ns = null)
        {
            if (Links == null)
            {
                return;
            }

            // Null slots are skipped, so link slots that were never filled write nothing.
            foreach (var link in Links.Where(l => l != null))
            {
                parent.Add(link.Serialize(ns));
            }
        }

        protected void DeserializeLinks(XElement element)
        {
            // With no slots there is nowhere to store links, so link elements in the XML are
            // ignored.
            if (Links == null || Links.Count == 0)
            {
                return;
            }

            int linksCount;
            int resultedLinksCount;
            int i;

            var linkElements = element.ChildrenNamed(CommonAttributeNames.Link).ToList();
            // Link elements are read in document order, at most one per slot. For example, 3 link
            // elements and 2 slots fill slots 0 and 1, and the third is dropped. Slots beyond the
            // number of elements found keep their earlier contents.
            for (linksCount = Links.Count, resultedLinksCount = Math.Min(linkElements.Count, linksCount), i = 0; i < resultedLinksCount; i++)
            {
                Link link;
                var linkXmlElement = linkElements[i];
                link = new Link();
                link.Deserialize(linkXmlElement);
                Links[i] = link;
            }


            // A url/urlname pair, as written by GPX 1.0, is also accepted. When href is non-empty
            // it replaces slot 0, even if a link element already filled that slot.
            var href = element.GetChild(CommonAttributeNames.Url)?.Value;
            var text = element.GetChild(CommonAttributeNames.UrlName)?.Value;
            if (!string.IsNullOrEmpty(href))
            {
                var link = new Link
                {
                    Href = href,
                    Text = text
                };
                Links[0] = link;
            }
        }

        protected void SerializeExtensions(XElement parent)
        {
            if (parent == null)
            {
                return;
            }

            if (ExtensionValues == null || (ExtensionValues.Count == 0))
            {
                return;
            }

            // ExtensionValues is a flat list, and each extension takes as many entries as it has
            // attributes. For example, an extension with 2 attributes takes entries 0 and 1, and
            // the next one with 3 takes entries 2 to 4. A list that is too short gives a shorter
            // or empty slice.
            var extensionElements = GpxSchemaBuilder.CreateElement("extensions");
            int startIndex = 0;
            var extensions = GpxHelpers.GetFeatureExtensions(FeatureType);
            for (int i = 0; i < extensions.Length; i++)
            {
                var extension = extensions[i];
                int extenstionValuesCount = extension.Attributes.Length;

                object[] values = ExtensionValues.Skip(startIndex).Take(extenstionValuesCount).ToArray();
                // An extension whose values are all null is left out. startIndex still moves past
                // its entries, so later extensions stay aligned with their values.
                if ((values.Length > 0) && (values.Any(v => v != null)))
                {
                    var extensionNode = extension.WriteAttributes(values);
                    extensionElements.Add(extensionNode);
                }
                startIndex += extenstionValuesCount;
            }

            // The extensions element is attached only if at least one extension wrote a node, so
            // empty extensions are never written.
            if (extensionElements.Elements().Any())
            {
                parent.Add(extensionElements);
            }
        }

        protected void DeserializeExtensions(XElement parent)
        {
            // This is null when parent is null or has no extensions child. It is still passed to
            // HasChildElements so that each extension can decide what to do. The method returns
            // before this matters when the schema defines no extensions.
            XElement extensionsElement = parent?.GetChild("extensions");
            if (_extensions == null || _extensions.Length == 0)
            {
                return;
            }

            // Both lists are created together, but only when ExtensionAttributes is null. A second
            // call therefore appends another full set of attributes and values rather than
            // replacing the first.
            if (ExtensionAttributes == null)
            {
                ExtensionAttributes = new List<GpxAttributeDescriptor>();
                ExtensionValues = new List<object>();
            }

            for (int i = 0; i < _extensions.Length; i++)
            {
                var extension = _extensions[i];
                ExtensionAttributes.AddRange(extension.Attributes);
                if (extension.HasChildElements(extensionsElement))
                {
                    ExtensionValues.AddRange(extension.ReadAttributes(extensionsElement));
                }
                else
                {
                    // Absent extensions get one null per attribute. This keeps ExtensionValues the
                    // same length as ExtensionAttributes, which the count-based slicing in
                    // SerializeExtensions relies on.
                    ExtensionValues.AddRange(new object[extension.Attributes.Length]);
                }
            }
        }

        /// <summary>
        /// Child element names shared by the link and text-field handling. Url and UrlName name the
        /// older url form read in DeserializeLinks.
        /// </summary>
        public static class CommonAttributeNames
        {
            public static readonly string Name = "name";
            public static readonly string Description = "desc";
            public static readonly string Comment = "cmt";
            public static readonly string Source = "src";
            public static readonly string Type = "type";
            public static readonly string Url = "url";
            public static readonly string UrlName = "urlname";
            public static readonly string Link = "link";
        }
    }
}
