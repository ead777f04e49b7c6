/*
 * GpxLine holds the metadata shared by line-like GPX features (name, comment, description, source,
 * number, type and links) and converts it between the properties, a flat object array and an XML
 * element. ObjectValues reads and writes the fields by array position, while Serialize and
 * Deserialize map them to child elements. Both XML methods call the base class first, so the
 * inherited content comes before or is read alongside these fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using SoldeVik;
using IxdaVan;

namespace SoldeVik.GPX
{
    public abstract class GpxLine : GpxFeature
    {
        public static class LineAttributeNames
        {
            /// <summary>
            /// The same element name is used when writing in Serialize and when reading in
            /// Deserialize, so changing it changes both.
            /// </summary>
            public static readonly string Number = "number";
        }

        public GpxLine(SchemaDefinition schemaDefinition) : base(schemaDefinition) { }

        public int? Number { get; set; }
        /// <summary>
        /// The getter's positions must match the indices the setter reads: 0 name, 1 description, 2
        /// comment, 3 source, 4 number, 5 type. Links are appended after these as strings but are
        /// never read back by the setter.
        /// </summary>
        public override object[] ObjectValues
        {
            get
            {
                var list = new List<object>();
                list.Add(Name);
                list.Add(Description);
                list.Add(Comment);
                list.Add(Source);
                list.Add(Number);
                list.Add(Type);
                if (Links != null && Links.Count > 0)
                    list.AddRange(Links.Select(l => l == null ? null : l.ToString()));

                return list.ToArray();
            }
            set
            {
                // The first three fields are applied only when the array reaches
                // MainAttributes.Length, and the rest only when it reaches AttributeCount, so a
                // shorter array updates nothing. A null entry leaves the current property value
                // unchanged.
                if (value.Length >= MainAttributes.Length) {
                    {
                        {
                            object name = value[0];
                            if (name != null)
                                Name = Convert.ToString(name);
                        }
                        {
                            object description = value[1];
                            if (description != null)
                                Description = Convert.ToString(description);
                        }
                        {
                            object comment = value[2];
                            if (comment != null)
                                Comment = Convert.ToString(comment);
                        }
                    }
                }
                if (value.Length >= AttributeCount) {
                    {
                        object source = value[3];
                        if (source != null)
                            Source = Convert.ToString(source);
                    }
                    // If the value cannot be converted to an int, for example the text "abc", the
                    // exception is swallowed and Number keeps its previous value.
                    try
                    {
                        {
                            object number = value[4];
                            if (number != null)
                                Number = Convert.ToInt32(number);
                        }
                    }
                    catch { }
                    {
                        object type = value[5];
                        if (type != null)
                            Type = Convert.ToString(type);
                    }
                }
            }
        }

        public override XElement Serialize(XNamespace ns = null)
        {
            var e = base.Serialize(ns);

            // Children are added in the GPX sequence name, cmt, desc, src, link, number, type,
            // extensions. Empty or null strings are left out, but a Number of 0 is still written.
            if (!string.IsNullOrEmpty(Name))
                e.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(ns, CommonAttributeNames.Name, Name));

            if (!string.IsNullOrEmpty(Comment))
                e.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(ns, CommonAttributeNames.Comment, Comment));

            if (!string.IsNullOrEmpty(Description))
                e.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(ns, CommonAttributeNames.Description, Description));

            if (!string.IsNullOrEmpty(Source))
                e.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(ns, CommonAttributeNames.Source, Source));

            SerializeLinks(e, ns);

            if (Number != null) e.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(ns, LineAttributeNames.Number, Number.Value));

            if (!string.IsNullOrEmpty(Type))
                e.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(ns, CommonAttributeNames.Type, Type));

            SerializeExtensions(e);

            return e;
        }

        public override void Deserialize(XElement element)
        {
            // Nothing is read unless the element is non-null and passes the ElementTag check. Each
            // property below is overwritten, so a field missing from the XML replaces any earlier
            // value.
            if (element != null && XElementExtensions.DeserializeChild(element, ElementTag))
            {
                base.Deserialize(element);

                Name = XElementExtensions.GetString(element, CommonAttributeNames.Name);

                Comment = XElementExtensions.GetString(element, CommonAttributeNames.Comment);
                Description = XElementExtensions.GetString(element, CommonAttributeNames.Description);
                Source = XElementExtensions.GetString(element, CommonAttributeNames.Source);
                DeserializeLinks(element);
                Number = XElementExtensions.GetIntOrNull(element, LineAttributeNames.Number);
                Type = XElementExtensions.GetString(element, CommonAttributeNames.Type);
                DeserializeExtensions(element);
            }
        }
        /// <summary>
        /// This value is not included in ObjectValues or in the XML read and written here.
        /// </summary>
        public int InitialPointID { get; set; }
    }
}
