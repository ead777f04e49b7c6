/*
 * Maps KML-style XML elements for schema fields, styles, style maps and time values to objects and
 * back, with each type offering a read method and a write method. Reading goes through the static
 * Create factories on StyleBase and TimeValueBase, which pick a concrete type by element name and
 * then call its ReadFromXElement. Each override calls the base read or write first and then
 * handles its own child elements, so base content always comes before type-specific content.
 * FieldDescriptor2 maps schema type strings to CLR types through one lookup table that is used in
 * both directions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxdaVan
{
    internal class FieldDescriptor2
    {
        private const string TagType = "type";
        private const string TagName = "name";
        private const string TagDisplayName = "displayName";

        internal const string SimpleFieldTag = "SimpleField";
        internal const string SimpleArrayFieldTag = "SimpleArrayField";

        private string _name;
        private string _displayName;

        internal System.Type Type { get; set; }
        /// <summary>
        /// Any "ns0:" prefix is rewritten to "gx:" on assignment, so "ns0:altitudeMode" is stored
        /// as "gx:altitudeMode"; assigning null throws, because Replace is called on the value.
        /// </summary>
        internal string Name { get { return _name; } set { _name = value.Replace("ns0:", "gx:"); } }
        internal string DisplayName { get { return _displayName; } set { _displayName = value.Replace("ns0:", "gx:"); } }
        internal bool IsArray { get; set; }

        /// <summary>
        /// Both "xsd:string" and "gml:string" map to string, so the reverse lookup in ToXml can
        /// only return one of the two keys for a string field.
        /// </summary>
        private static readonly Dictionary<string, System.Type> Types = new Dictionary<string, System.Type>
        {
            { "xsd:string", typeof(string) },
            { "gml:string", typeof(string) },
            { "xsd:int", typeof(int) },
            { "xsd:unsignedInt", typeof(uint) },
            { "xsd:short", typeof(short) },
            { "xsd:unsignedShort", typeof(ushort) },
            { "xsd:float", typeof(float) },
            { "xsd:double", typeof(double) },
            { "xsd:boolean", typeof(bool) },
        };

        /// <summary>
        /// Reading stops at the first missing or unusable piece: type, then name, then displayName.
        /// Properties after that point keep whatever values they already had.
        /// </summary>
        protected internal void ReadXml(XElement xElement)
        {
            if (xElement == null)
            {
                throw new System.ArgumentNullException(nameof(xElement));
            }

            // IsArray depends only on the element's own name, not on any attribute, and it is set
            // before any check that can return early.
            IsArray = XmlExtensions.IsElementNamed(xElement, "array");

            XAttribute xAttr;
            string value = string.Empty;
            if ((xAttr = XmlExtensions.FindAttribute(xElement, "type")) != null)
            {
                value = (string)xAttr ?? string.Empty;
                // An unknown type such as "xsd:long" sets Type to null, and the next check then
                // returns before Name is read.
                Type = Types.ContainsKey(value) ? Types[value] : null;
            }

            // A missing type attribute also returns here, leaving Type unchanged from any earlier
            // read.
            if ((xAttr == null) || (string.IsNullOrEmpty(value) || Type == null))
            {
                return;
            }

            if ((xAttr = XmlExtensions.FindAttribute(xElement, "name")) != null)
            {
                Name = (string)xAttr ?? string.Empty;
            }

            if ((xAttr == null) || string.IsNullOrEmpty(Name))
            {
                return;
            }

            XElement xElm;
            // The display name comes from a child element, not an attribute, and ToXml writes it
            // back the same way.
            if ((xElm = XmlExtensions.FindElement(xElement, "displayName")) != null)
            {
                DisplayName = (string)xElm ?? string.Empty;
            }
        }

        /// <summary>
        /// The output is always tagged SimpleField, even when IsArray is true. Name must be
        /// non-null, because XAttribute rejects a null value.
        /// </summary>
        protected internal XElement ToXml()
        {
            XElement xFieldElm = new XElement(FieldDescriptor2.SimpleFieldTag);

            // This is a reverse lookup through the Types table. A null or unmapped Type fails
            // ContainsValue and writes an empty type attribute.
            string value = Types.ContainsValue(Type) ? Types.First(p => p.Value == Type).Key : string.Empty;
            xFieldElm.Add(new XAttribute(FieldDescriptor2.TagType, value));
            xFieldElm.Add(new XAttribute(FieldDescriptor2.TagName, Name));
            xFieldElm.Add(new XElement(FieldDescriptor2.TagDisplayName, DisplayName));

            return xFieldElm;
        }
    }

    internal class StyleDefinition : StyleBase
    {
        internal const string StyleTag = "Style";
        internal LineStyle Border { get; set; }
        internal PolyStyle Alignment { get; set; }
        internal IconStyle Font { get; set; }
        internal LabelStyle Fill { get; set; }
        internal BalloonStyle Protection { get; set; }

        internal StyleDefinition(string id) : base(id)
        {
        }

        public StyleDefinition()
        {
        }

        protected override string Tag => StyleDefinition.StyleTag;

        #region internal methods
        protected internal override void ReadFromXElement(XElement xElement)
        {
            if (xElement == null)
            {
                throw new System.ArgumentNullException(nameof(xElement));
            }

            // The base class reads its shared content first, and then the four known sub-styles
            // are read by their element names.
            base.ReadFromXElement(xElement);

            Border = XmlExtensions.GetXMLModelFromXElement<LineStyle>(xElement, "LineStyle");
            Alignment = XmlExtensions.GetXMLModelFromXElement<PolyStyle>(xElement, "PolyStyle");
            Font = XmlExtensions.GetXMLModelFromXElement<IconStyle>(xElement, "IconStyle");
            Fill = XmlExtensions.GetXMLModelFromXElement<LabelStyle>(xElement, "LabelStyle");
        }

        protected internal override XElement ToXElement()
        {
            // Sub-styles are appended in a fixed order: Font, Border, Fill, Alignment, Protection.
            // Null properties are skipped, so a style with no sub-styles produces only the base
            // element.
            XElement xStyleElm = base.ToXElement();
            if (Font != null)
            {
                xStyleElm.Add(Font.ToXElement());
            }
            if (Border != null)
            {
                xStyleElm.Add(Border.ToXElement());
            }
            if (Fill != null)
            {
                xStyleElm.Add(Fill.ToXElement());
            }
            if (Alignment != null)
            {
                xStyleElm.Add(Alignment.ToXElement());
            }
            if (Protection != null)
            {
                xStyleElm.Add(Protection.ToXElement());
            }
            return xStyleElm;
        }
        #endregion
    }

    internal class StyleMapDefinition : StyleBase
    {
        internal const string StyleMapTag = "StyleMap";
        /// <summary>
        /// Both constructors create an empty list, so Entries is non-null unless it is assigned
        /// null from outside.
        /// </summary>
        internal List<StyleMapPair> Entries { get; set; }

        internal StyleMapDefinition()
        {
            Entries = new List<StyleMapPair>();
        }

        internal StyleMapDefinition(string id) : base(id)
        {
            Entries = new List<StyleMapPair>();
        }

        protected override string Tag => StyleMapDefinition.StyleMapTag;

        #region internal methods
        protected internal override void ReadFromXElement(XElement xElement)
        {
            if (xElement == null)
            {
                throw new System.ArgumentNullException(nameof(xElement));
            }

            base.ReadFromXElement(xElement);

            // Each Pair child becomes a new entry and is appended. Reading into an instance that
            // already has entries keeps the old ones, so reading twice gives duplicates.
            foreach (XElement xElm in XmlExtensions.WhereElementNamed(xElement, "Pair"))
            {
                StyleMapPair oPair = new StyleMapPair();
                oPair.ReadFromXElement(xElm);
                Entries.Add(oPair);
            }
        }

        protected internal override XElement ToXElement()
        {
            XElement xStyleMapElm = base.ToXElement();

            // Pairs are written in list order, which after a read matches the order of the Pair
            // elements in the source.
            foreach (StyleMapPair oPair in Entries)
            {
                xStyleMapElm.Add(oPair.ToXElement());
            }

            return xStyleMapElm;
        }
        #endregion
    }

    internal abstract class StyleBase : KmlElement
    {
        protected StyleBase()
        {
        }

        protected StyleBase(string id) : base(id)
        {
        }

        /// <summary>
        /// An element named neither Style nor StyleMap gives null, and no read is attempted for it.
        /// </summary>
        internal static StyleBase Create(XElement xElement)
        {
            StyleBase oStyleObject = null;
            if (XmlExtensions.IsElementNamed(xElement, StyleDefinition.StyleTag))
            {
                oStyleObject = new StyleDefinition();
            }
            else if (XmlExtensions.IsElementNamed(xElement, StyleMapDefinition.StyleMapTag))
            {
                oStyleObject = new StyleMapDefinition();
            }

            oStyleObject?.ReadFromXElement(xElement);

            return oStyleObject;
        }

        /// <summary>
        /// A StyleDefinition returns itself. A StyleMapDefinition returns the Style of its first
        /// pair whose key is Normal, or null if there is no such pair. Any other subtype also gives
        /// null.
        /// </summary>
        internal StyleDefinition GetDefaultStyle()
        {
            StyleDefinition oStyle = this as StyleDefinition;
            if (oStyle != null)
            {
                return oStyle;
            }

            StyleMapDefinition oStyleMap = this as StyleMapDefinition;
            StyleMapPair oPair = oStyleMap?.Entries.FirstOrDefault(p => p.Key == StyleMapPair.StyleMapKey.Normal);
            return oPair?.Style;
        }

        /// <summary>
        /// This list holds the element names that Create recognises, so callers can check a name
        /// before calling it.
        /// </summary>
        internal static readonly List<string> KnownTags = new List<string>
        {
            StyleDefinition.StyleTag,
            StyleMapDefinition.StyleMapTag
        };
    }

    internal abstract class TimeValueBase : KmlElement
    {
        internal const string DateTimeFormat = "yyyy-MM-ddTHH:mm:ssZ";

        protected TimeValueBase()
        {
        }

        protected TimeValueBase(string id) : base(id)
        {
        }

        /// <summary>
        /// This works like StyleBase.Create: it returns null for any element that is neither
        /// TimeSpan nor TimeStamp.
        /// </summary>
        internal static TimeValueBase Create(XElement xElement)
        {
            TimeValueBase oTimePrimitive = null;
            if (XmlExtensions.IsElementNamed(xElement, TimeSpanValue.TimeSpanTag))
            {
                oTimePrimitive = new TimeSpanValue();
            }
            else if (XmlExtensions.IsElementNamed(xElement, TimeStampValue.TimeStampTag))
            {
                oTimePrimitive = new TimeStampValue();
            }

            oTimePrimitive?.ReadFromXElement(xElement);

            return oTimePrimitive;
        }

        internal static readonly List<string> KnownTags = new List<string>
        {
            TimeSpanValue.TimeSpanTag,
            TimeStampValue.TimeStampTag
        };
    }

    internal class TimeSpanValue : TimeValueBase
    {
        internal const string TimeSpanTag = "TimeSpan";
        private const string attBegin = "begin";
        private const string attEnd = "end";

        private string _begin;
        private string _end;

        internal TimeSpanValue()
        {
        }

        internal TimeSpanValue(string id) : base(id)
        {
        }

        /// <summary>
        /// Tag returns the same constant that TimeValueBase.Create matches on, so a written element
        /// is named the way Create expects when reading it.
        /// </summary>
        protected override string Tag => TimeSpanValue.TimeSpanTag;

        internal string Begin { get { return _begin; } set { _begin = value; } }
        internal string End { get { return _end; } set { _end = value; } }

        protected internal override void ReadFromXElement(XElement xElement)
        {
            if (xElement == null)
            {
                throw new System.ArgumentNullException(nameof(xElement));
            }

            base.ReadFromXElement(xElement);

            // Both bounds are read as strings under the "begin" and "end" names and passed through
            // TruncateTimestamp, so the stored values are that method's output rather than the raw
            // text.
            Begin = XmlExtensions.TruncateTimestamp(XmlExtensions.GetStringValue(xElement, TimeSpanValue.attBegin));
            End = XmlExtensions.TruncateTimestamp(XmlExtensions.GetStringValue(xElement, TimeSpanValue.attEnd));
        }

        protected internal override XElement ToXElement()
        {
            XElement xTimeSpanElm = base.ToXElement();

            // Begin and End are always written, even when null, in which case XElement produces an
            // empty element.
            xTimeSpanElm.Add(new XElement(TimeSpanValue.attBegin, Begin));
            xTimeSpanElm.Add(new XElement(TimeSpanValue.attEnd, End));

            return xTimeSpanElm;
        }
    }

    internal class TimeStampValue : TimeValueBase
    {
        internal const string TimeStampTag = "TimeStamp";
        private const string attWhen = "when";

        private string _when;

        internal TimeStampValue()
        {
        }

        internal TimeStampValue(string id) : base(id)
        {
        }

        protected override string Tag => TimeStampValue.TimeStampTag;

        internal string When { get { return _when; } set { _when = value; } }

        protected internal override void ReadFromXElement(XElement xElement)
        {
            if (xElement == null)
            {
                throw new System.ArgumentNullException(nameof(xElement));
            }

            base.ReadFromXElement(xElement);

            // The timestamp goes through the same string read and truncation as TimeSpanValue's
            // bounds.
            When = XmlExtensions.TruncateTimestamp(XmlExtensions.GetStringValue(xElement, TimeStampValue.attWhen));
        }

        protected internal override XElement ToXElement()
        {
            XElement xTimeStampElm = base.ToXElement();

            // The when element is always added, and it is empty if When is null.
            xTimeStampElm.Add(new XElement(TimeStampValue.attWhen, When));

            return xTimeStampElm;
        }
    }
}
