/*
 * Represents a KML Document element. Beyond the features the base container handles, it keeps a
 * separate list of schema elements read from children whose name comes from StringLookup.
 * ReadFromXElement fills that list before handing the element to the base class, and ToXElement
 * appends the list after everything the base writes, children included.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxdaVan
{
    /// <summary>
    /// <para>Defines a KML Document element.</para>
    /// <para>For more details see http://code.google.com/apis/kml/documentation/kmlreference.html#document</para>
    /// </summary>
    internal class KmlDocument : FeatureContainer
    {
        #region Constants

        internal const string DocumentElementName = "Document";

        #endregion

        #region Constructors

        internal KmlDocument()
        {
            this.Placemarks = new List<SchemaElement>();
        }

        internal KmlDocument(KmlFeature feature)
            : base(feature)
        {
            this.Placemarks = new List<SchemaElement>();
        }

        #endregion

        #region Properties

        protected override string Tag
        {
            get
            {
                return DocumentElementName;
            }
        }

        public override string FullPath
        {
            get
            {
                // A document with no parent, or whose parent has a null path, reports an empty
                // path instead of building one; for example, a top-level document yields "".
                return (Parent != null && Parent.FullPath != null ? base.FullPath : "");
            }
        }

        internal List<SchemaElement> Placemarks { get; set; }

        #endregion

        #region KmlObject

        protected internal override void ReadFromXElement(XElement element)
        {
            if (element == null)
                throw new ArgumentNullException(StringLookup.Decrypt("", 63541));

            var subElements = XmlExtensions.WhereElementNamed(element, StringLookup.Decrypt("", 63176)).ToList();
            // The list is rebuilt on every read. The null check comes before the base call, so a
            // null element fails here with ArgumentNullException.
            Placemarks = new List<SchemaElement>(subElements.Count);
            foreach (var subElement in subElements)
            {
                SchemaElement placemark = new SchemaElement();
                placemark.ReadFromXElement(subElement);
                Placemarks.Add(placemark);
            }
            base.ReadFromXElement(element);
        }

        protected internal override XElement ToXElement()
        {
            XElement element = base.ToXElement();
            if (Placemarks != null)
            {
                foreach (SchemaElement placemark in Placemarks)
                {
                    element.Add(placemark.ToXElement());
                }
            }
            return element;
        }

        #endregion
    }
}
