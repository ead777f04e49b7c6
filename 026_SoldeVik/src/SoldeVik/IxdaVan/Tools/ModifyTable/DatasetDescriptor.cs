/*
 * Lets the .NET XML serializer read and write a set of ArcObjects field definitions under a
 * DatasetSchema root. ReadXml walks the Field elements and passes each one's inner markup to the
 * ArcObjects XML serializer, which rebuilds an IFields collection. Each field in that collection
 * is then wrapped through XtAoFactory. WriteXml does the reverse: it gathers each wrapper's
 * OriginalObject into a new FieldsClass, serializes that with ArcObjects, and copies the resulting
 * markup into the .NET writer. LoadFromXMLFile reads a file from disk through this same path.
 */
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml;
using System.Xml.Serialization;
using SoldeVik.Utils.Attributes;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.Tools.ModifyTable
{
    [XmlRoot("DatasetSchema")]
    [NotInternalized]
    public class DatasetDescriptor : IXmlSerializable
    {
        public DatasetDescriptor()
        { }

        [XmlIgnore]
        public IXtField[] Fields { get; set; }

        /// <summary>
        /// A file that is empty or holds only whitespace yields null rather than a deserialization
        /// attempt.
        /// </summary>
        internal static DatasetDescriptor LoadFromXMLFile(string path)
        {
            string xml = System.IO.File.ReadAllText(path);
            return string.IsNullOrWhiteSpace(xml) ? null : global::IxdaVan.XmlSerializationExtensions.FromXml<DatasetDescriptor>(xml);
        }

        #region  IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            // No schema is supplied, so the serializer cannot validate the markup against one.
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            List<IXtField> fields = new List<IXtField>();

            if (reader.ReadToDescendant("Field")) // advance to the next Field element
            {
                do
                {
                    // Reading ends as soon as the reader is on an element other than Field.
                    if (reader.LocalName != "Field")
                        break;

                    // A single Field element holds a serialized fields collection, so one element
                    // can add several fields.
                    string xml = reader.ReadInnerXml();
                    XMLStreamClass xmlStream = new XMLStreamClass();
                    xmlStream.LoadFromString(xml);

                    XMLReaderClass xmlReader = new XMLReaderClass();
                    xmlReader.ReadFrom(xmlStream);

                    var layoutObject = new XMLSerializerClass().ReadObject(xmlReader, null, null) as IFields;
                    // Fields from every Field element go into one list, in document order.
                    for (int i = 0; i < layoutObject.FieldCount; i++)
                        fields.Add(XtAoFactory.Instance.ConstructXtField(layoutObject.get_Field(i)));
                } while (reader.ReadToNextSibling("Field"));
            }

            // When there is no Field element, Fields becomes an empty array rather than null.
            this.Fields = fields.ToArray();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("xmlns:esri", "http://www.esri.com/schemas/ArcGIS/10.7");
            // When Fields is null, only the namespace attribute is written and no field content
            // follows.
            if (this.Fields != null)
            {
                IFieldsEdit fields = new FieldsClass();
                for (int i = 0; i < Fields.Length; i++)
                {
                    // The underlying ArcObjects field of each wrapper is added in array order.
                    fields.AddField((Fields[i].OriginalObject) as IField2);
                }

                XMLStreamClass xmlStream = new XMLStreamClass();
                XMLWriterClass xmlWriter = new XMLWriterClass();
                new XMLSerializerClass().WriteObject(
                        xmlWriter, null, null, String.Empty, String.Empty, fields);
                xmlWriter.WriteTo(xmlStream);
                // The ArcObjects output is wrapped in an element that declares the esri prefix, so
                // that XmlTextReader can parse the prefixed names as one element.
                XmlTextReader reader = new XmlTextReader(
                    $"<Bldrsvs xmlns:esri =\"http://www.esri.com/schemas/ArcGIS/10.9\">" + xmlStream.SaveToString() + "</Bldrsvs>",
                    XmlNodeType.Element, null);

                // The serializer writes the enclosing element itself, so only the content is written here
                writer.WriteNode(reader, true);
            }
        }

        #endregion
    }
}
