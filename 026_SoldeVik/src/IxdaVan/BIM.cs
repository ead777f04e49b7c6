/*
 * Reads and writes KML schema definitions and schema-typed extended data as LINQ to XML elements.
 * SchemaElement builds on KmlElement's read and write steps, adding parent and name attributes and
 * a list of field descriptors taken from SimpleField and SchemaField children. SchemaData holds a
 * schema URL plus lists of SimpleData and SimpleArray entries, and its load and write methods pass
 * each child element to those classes' own LoadFromXml and ToXml. On load, entries without a name
 * and fields without a type are dropped. On write, null entries are skipped and SimpleData text is
 * reduced to characters XML accepts.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace IxdaVan
{
    /// <summary>
    /// This class represents the KML Schema element.
    /// </summary>
    internal class SchemaElement : KmlElement
    {
        #region Private Constants

        private const string ParentAttributeName = "parent";
        private const string NameAttributeName = "name";

        #endregion

        #region Internal Constants

        internal const string SchemaTagName = "Schema";

        #endregion

        #region Private Fields

        private string parent;
        private string name;
        /// <summary>
        /// Both constructors set this to an empty list, so ReadFromXElement can add to it without a
        /// null check.
        /// </summary>
        private List<FieldDescriptor2> fields;

        #endregion

        #region Constructors

        internal SchemaElement()
        {
            Fields = new List<FieldDescriptor2>();
        }

        internal SchemaElement(string id)
            : base(id)
        {
            Fields = new List<FieldDescriptor2>();
        }

        #endregion Constructors

        #region Overridable/Overridden Properties

        protected override string Tag
        {
            get
            {
                return SchemaTagName;
            }
        }

        #endregion Overrideable/Overridden Properties

        #region Internal Properties

        internal string Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        internal string Name
        {
            get { return name; }
            set { name = value; }
        }

        internal List<FieldDescriptor2> Fields
        {
            get { return fields; }
            set { fields = value; }
        }

        #endregion Internal Properties

        #region Protected Internal Methods

        /// <summary>
        /// Runs the base read first, then the attributes, then the field children. Parent keeps its
        /// earlier value when the attribute is absent, while Name falls back to an empty string, so
        /// Name is never null after a read.
        /// </summary>
        protected internal override void ReadFromXElement(XElement xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }
            base.ReadFromXElement(xml);
            XAttribute xAttribute = XmlExtensions.FindAttribute(xml, ParentAttributeName);
            if (xAttribute != null)
            {
                string text = (string)xAttribute;
                Parent = text ?? string.Empty;
            }
            XAttribute xAttribute2 = XmlExtensions.FindAttribute(xml, NameAttributeName);
            if (xAttribute2 != null)
            {
                string text2 = (string)xAttribute2;
                Name = text2 ?? string.Empty;
            }
            else
            {
                Name = string.Empty;
            }
            // Only SimpleField and SchemaField children are read. Each one is parsed into a new
            // descriptor and appended to the existing Fields list, so any entries already there
            // are kept.
            foreach (XElement item in (from x in XmlExtensions.WhereElementAmong(xml, new List<string>
                        {
                            "SimpleField",
                            "SchemaField"
                        })
                                       select x).ToList())
            {
                FieldDescriptor2 kmlSchemaElement = new FieldDescriptor2();
                kmlSchemaElement.ReadXml(item);
                // A descriptor whose Type is still null, or whose Name is null or empty, is
                // skipped rather than stored.
                if (kmlSchemaElement.Type == (Type)null || string.IsNullOrEmpty(kmlSchemaElement.Name))
                {
                    continue;
                }
                Fields.Add(kmlSchemaElement);
            }
        }

        /// <summary>
        /// Parent is written only when non-empty, but name is always written, so Name must not be
        /// null here because the XAttribute constructor rejects a null value.
        /// </summary>
        protected internal override XElement ToXElement()
        {
            XElement xElement2 = base.ToXElement();
            if (!string.IsNullOrEmpty(Parent))
            {
                xElement2.Add(new XAttribute(ParentAttributeName, Parent));
            }
            xElement2.Add(new XAttribute(NameAttributeName, Name));
            foreach (FieldDescriptor2 current in Fields)
            {
                // Null entries in Fields are skipped instead of written.
                if (current != null)
                {
                    xElement2.Add(current.ToXml());
                }
            }
            return xElement2;
        }

        #endregion Protected Internal Methods
    }

    /// <summary>
    /// Instances of this class represent KML ExtendedData's SchemaData element.
    /// </summary>
    internal class SchemaData
    {
        #region Private Constants

        private const string SchemaUrlAttributeName = "schemaUrl";

        #endregion

        #region Internal Constants

        internal const string SchemaDataTagName = "SchemaData";

        #endregion

        #region Private Fields

        private string url;
        /// <summary>
        /// Simples and Arrays stay null until LoadFromXml or a setter fills them, which is why
        /// ToXml checks both for null.
        /// </summary>
        private List<SimpleData> simples;
        private List<SimpleArray> arrays;

        #endregion

        #region Constructors

        internal SchemaData()
        {
        }

        #endregion Constructors

        #region Internal Properties

        internal string Url
        {
            get { return url; }
            set { url = value; }
        }

        internal List<SimpleData> Simples
        {
            get { return simples; }
            set { simples = value; }
        }

        internal List<SimpleArray> Arrays
        {
            get { return arrays; }
            set { arrays = value; }
        }

        #endregion Internal Properties

        #region Protected Internal Methods

        /// <summary>
        /// Url keeps its earlier value when schemaUrl is absent. Simples and Arrays are replaced
        /// with new lists on each call, each sized to the number of matching elements, so capacity
        /// can exceed the count when unnamed entries are dropped.
        /// </summary>
        protected internal void LoadFromXml(XElement xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }
            XAttribute xAttribute = XmlExtensions.FindAttribute(xml, SchemaUrlAttributeName);
            if (xAttribute != null)
            {
                Url = (string)xAttribute;
            }
            // The matches are materialized with ToList so that their count can size the new list
            // before the loop runs.
            List<XElement> xElements = XmlExtensions.WhereElementNamed(xml, SimpleData.SimpleDataTagName).ToList();
            Simples = new List<SimpleData>(xElements.Count);
            using (List<XElement>.Enumerator enumerator = xElements.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    XElement current = enumerator.Current;
                    SimpleData kMLSimpleData = new SimpleData();
                    kMLSimpleData.LoadFromXml(current);
                    // SimpleData entries with a null or empty name are dropped.
                    if (!string.IsNullOrEmpty(kMLSimpleData.Name))
                    {
                        Simples.Add(kMLSimpleData);
                    }
                }
            }
            List<XElement> xElements2 = XmlExtensions.WhereElementNamed(xml, SimpleArray.SimpleArrayTagName).ToList();
            Arrays = new List<SimpleArray>(xElements2.Count);
            using (List<XElement>.Enumerator enumerator = xElements2.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    XElement current2 = enumerator.Current;
                    SimpleArray kMLSimpleArrayData = new SimpleArray();
                    kMLSimpleArrayData.LoadFromXml(current2);
                    // As with SimpleData, arrays without a name are not kept.
                    if (!string.IsNullOrEmpty(kMLSimpleArrayData.Name))
                    {
                        Arrays.Add(kMLSimpleArrayData);
                    }
                }
            }
        }

        protected internal XElement ToXml()
        {
            XElement xElement = new XElement(SchemaDataTagName);
            // The schemaUrl attribute is always written, so Url must be set first. A null Url
            // makes the XAttribute constructor throw.
            xElement.Add(new XAttribute(SchemaUrlAttributeName, Url));
            List<SimpleData> list = Simples;
            if (list != null)
            {
                using (List<SimpleData>.Enumerator enumerator = Simples.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        SimpleData current = enumerator.Current;
                        if (current != null)
                        {
                            xElement.Add(current.ToXml());
                        }
                    }
                }
            }
            if (Arrays != null)
            {
                using (List<SimpleArray>.Enumerator enumerator2 = Arrays.GetEnumerator())
                {
                    while (enumerator2.MoveNext())
                    {
                        SimpleArray current2 = enumerator2.Current;
                        if (current2 != null)
                        {
                            xElement.Add(current2.ToXml());
                        }
                    }
                }
            }
            return xElement;
        }

        #endregion Protected Internal Methods
    }

    /// <summary>
    /// Instances of this class represent KML's SimpleArrayData element.
    /// </summary>
    internal class SimpleArray
    {
        #region Private Constants

        private const string NameAttributeName = "name";
        private const string ValueTagName = "value";

        #endregion

        #region Internal Constants

        internal const string SimpleArrayTagName = "SimpleArrayData";

        #endregion

        #region Private Fields

        private string name;
        private List<object> values;

        #endregion

        #region Internal Properties

        internal string Name
        {
            get { return name; }
            set { name = value; }
        }

        internal List<object> Values
        {
            get { return values; }
            set { values = value; }
        }

        #endregion Internal Properties

        #region Protected Internal Methods

        protected internal void LoadFromXml(XElement xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }
            XAttribute xAttribute = XmlExtensions.FindAttribute(xml, NameAttributeName);
            if (xAttribute != null)
            {
                Name = (string)xAttribute;
            }
            // Each value child is kept as its raw text string. Values read back are therefore
            // strings, even if they were numbers when written.
            List<XElement> xElements = XmlExtensions.WhereElementNamed(xml, ValueTagName).ToList();
            Values = new List<object>(xElements.Count);
            using (List<XElement>.Enumerator enumerator = xElements.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    XElement current = enumerator.Current;
                    Values.Add(current.Value);
                }
            }
        }

        protected internal XElement ToXml()
        {
            XElement xElement = new XElement(SimpleArrayTagName);
            xElement.Add(new XAttribute(NameAttributeName, Name));
            // Values must be non-null here. It stays null until LoadFromXml or the setter assigns
            // it.
            using (List<object>.Enumerator enumerator = Values.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    object current = enumerator.Current;
                    IFormattable formattable = current as IFormattable;
                    // IFormattable values such as numbers are written with the invariant culture,
                    // so a double 1.5 becomes "1.5" even where the current culture uses a comma.
                    // Other values use plain ToString.
                    string value = ((formattable != null) ? formattable.ToString(null, CultureInfo.InvariantCulture) : current.ToString());
                    xElement.Add(new XElement(ValueTagName, value));
                }
            }
            return xElement;
        }

        #endregion Protected Internal Methods
    }

    /// <summary>
    /// Instances of this class represent a KML SimpleData element.
    /// </summary>
    internal class SimpleData
    {
        #region Private Constants

        private const string NameAttributeName = "name";

        #endregion

        #region Internal Constants

        internal const string SimpleDataTagName = "SimpleData";

        #endregion

        #region Private Fields

        private string name;
        private object dataValue;

        #endregion

        #region Internal Properties

        internal string Name
        {
            get { return name; }
            // Slashes become dots on every set, so "group/field" is stored as "group.field".
            // Assigning null throws because Replace is called on the value.
            set { name = value.Replace('/', '.'); }
        }

        internal object Value
        {
            get { return dataValue; }
            set { dataValue = value; }
        }

        #endregion Internal Properties

        #region Protected Internal Methods

        protected internal void LoadFromXml(XElement xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }
            XAttribute xAttribute = XmlExtensions.FindAttribute(xml, NameAttributeName);
            if (xAttribute != null)
            {
                Name = (string)xAttribute;
            }
            // Value takes the element's full text content, so it is always a string after loading.
            Value = xml.Value;
        }

        /// <summary>
        /// Strings are first filtered to the characters XML 1.0 allows. Other values go unchanged
        /// to SetValue, and a null value produces an element with empty content.
        /// </summary>
        protected internal XElement ToXml()
        {
            object value = Value;
            string text = Value as string;
            if (text != null)
            {
                StringBuilder stringBuilder = new StringBuilder(text.Length);
                for (int num = 0; num < text.Length; num++)
                {
                    char c = text[num];
                    if (c == '\t' || c == '\n' || c == '\r'
                        || (c >= ' ' && c <= '\ud7ff')
                        || (c >= '\ue000' && c <= '\ufffd'))
                    {
                        stringBuilder.Append(c);
                    }
                }
                value = stringBuilder.ToString();
            }
            // The element is created with the unfiltered text, but SetValue below replaces that
            // content, so only the filtered or converted value is emitted.
            XElement xElement = new XElement(SimpleDataTagName, text);
            XElement xElement2 = xElement;
            object result = value;
            if (value == null)
            {
                result = string.Empty;
            }
            xElement2.SetValue(result);
            // The name attribute is added last and needs a non-null Name, since XAttribute rejects
            // a null value.
            xElement.Add(new XAttribute(NameAttributeName, Name));
            return xElement;
        }

        #endregion Protected Internal Methods
    }
}
