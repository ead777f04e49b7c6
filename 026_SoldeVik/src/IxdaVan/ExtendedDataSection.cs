/*
 * Reads and writes an ExtendedData block made of schema-data entries and plain Data entries.
 * LoadFromXml rebuilds both lists from the element's direct children and drops entries that carry
 * nothing useful. ToXml emits the two lists back in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxdaVan
{
    internal class ExtendedDataSection
    {
        #region Constants

        internal const string ExtendedDataElementName = "ExtendedData";

        #endregion

        #region Properties

        internal List<SchemaData> Links { get; set; }

        internal List<DataItem> DataItems { get; set; }

        #endregion

        #region KmlObject

        protected internal void LoadFromXml(XElement element)
        {
            if (element == null)
                throw new ArgumentNullException(StringLookup.Decrypt("", 63541));

            var schemaDataElements = XmlExtensions.WhereElementNamed(element, StringLookup.Decrypt("", 63002)).ToList();
            // The list is replaced on every load, so earlier contents are discarded. A SchemaData
            // is kept only when its Url is non-empty and it has at least one Simple or Array; for
            // example, a Url with zero of both is dropped.
            Links = new List<SchemaData>(schemaDataElements.Count);
            foreach (var schemaDataElement in schemaDataElements)
            {
                SchemaData schemaData = new SchemaData();
                schemaData.LoadFromXml(schemaDataElement);
                if (!string.IsNullOrEmpty(schemaData.Url) &&
                    ((schemaData.Simples != null && schemaData.Simples.Count > 0) ||
                     (schemaData.Arrays != null && schemaData.Arrays.Count > 0)))
                    Links.Add(schemaData);
            }

            var dataElements = XmlExtensions.WhereElementNamed(element, DataItem.DataElementName).ToList();
            DataItems = new List<DataItem>(dataElements.Count);
            foreach (var dataElement in dataElements)
            {
                DataItem data = new DataItem();
                data.LoadFromXml(dataElement);
                // Data entries without a name are skipped, so they never reach ToXml.
                if (!string.IsNullOrEmpty(data.Name)) DataItems.Add(data);
            }
        }

        protected internal XElement ToXml()
        {
            XElement element = new XElement(ExtendedDataSection.ExtendedDataElementName);
            // All schema-data entries are written before all Data entries, so an input that
            // interleaved them comes back regrouped; a null list simply contributes nothing.
            if (Links != null)
            {
                foreach (SchemaData schemaData in Links)
                {
                    element.Add(schemaData.ToXml());
                }
            }
            if (DataItems != null)
            {
                foreach (DataItem data in DataItems)
                {
                    element.Add(data.ToXml());
                }
            }
            return element;
        }

        #endregion
    }
}
