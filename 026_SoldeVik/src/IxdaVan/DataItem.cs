/*
 * Holds one named data entry as three strings and converts it to and from an XML element.
 * LoadFromXml fills Name from the name attribute and DisplayName and Value from child elements,
 * and ToXml writes them back under a Data element in that same shape.
 */
using System;
using System.Xml.Linq;

namespace IxdaVan
{
    internal class DataItem
    {
        #region Constants

        private const string nameAttribute = "name";
        private const string displayNameAttribute = "displayName";
        private const string valueAttribute = "value";

        #endregion

        #region Constants

        internal const string DataElementName = "Data";

        #endregion

        #region Properties

        internal string Name { get; set; }
        internal string DisplayName { get; set; }
        internal string Value { get; set; }

        #endregion

        #region KmlObject

        /// <summary>
        /// Each piece is copied only when present, so a missing attribute or child leaves the
        /// property's previous value, which is null on a new item; a null element throws
        /// ArgumentNullException.
        /// </summary>
        protected internal void LoadFromXml(XElement element)
        {
            if (element == null)
                throw new ArgumentNullException(StringLookup.Decrypt("", 63541));

            XAttribute nameAttribute = XmlExtensions.FindAttribute(element, DataItem.nameAttribute);
            if (nameAttribute != null)
                Name = (string)nameAttribute;

            XElement displayNameElement = XmlExtensions.FindElement(element, DataItem.displayNameAttribute);
            if (displayNameElement != null)
                DisplayName = (string)displayNameElement;

            XElement valueElement = XmlExtensions.FindElement(element, DataItem.valueAttribute);
            if (valueElement != null)
                Value = (string)valueElement;
        }

        protected internal XElement ToXml()
        {
            // Name becomes an attribute while DisplayName and Value become child elements,
            // matching what LoadFromXml reads.
            XElement xElement = new XElement(DataItem.DataElementName);
            xElement.Add(new XAttribute(nameAttribute, Name));
            xElement.Add(new XElement(displayNameAttribute, DisplayName));
            xElement.Add(new XElement(valueAttribute, Value));
            return xElement;
        }

        #endregion
    }
}
