using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SoldeVik.Utils.Attributes;
using SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Describes data source: it's type and additional subtype
    /// </summary>
    [NotInternalized]
    public sealed class XtDataSourceDescriptor
    {
        /// <summary>
        /// Subtype values are stored as object; only int and string values round-trip through XML,
        /// because SubtypesArray maps just those two element types.
        /// </summary>
        private Dictionary<DataSourceSubtype, object> _subtypes = new Dictionary<DataSourceSubtype, object>();

        /// <summary>
        /// Initializes a new instance of the <see cref="XtDataSourceDescriptor"/> class.
        /// </summary>
        public XtDataSourceDescriptor()
        {
            // A new descriptor matches any dataset type until the caller or the XML deserializer
            // sets Type.
            Type = XtDatasetType.Any;
        }

        /// <summary>
        /// Gets the data source subtypes.
        /// </summary>
        /// <value>The subtypes.</value>
        public IDictionary<DataSourceSubtype, object> Subtypes
        {
            // This returns the live dictionary, not a copy, so callers can add or remove subtypes
            // directly. A later SubtypesArray assignment replaces the dictionary, and references
            // taken before it stop seeing changes.
            get { return _subtypes; }
        }

        /// <summary>
        /// Gets the type of the data source.
        /// </summary>
        /// <value>The type.</value>
        [XmlElement("Type")]
        public XtDatasetType Type { get; set; }

        /// <summary>
        /// Gets the subtypes dictionary as XML serializable array
        /// </summary>
        /// <value>The subtypes array.</value>
        [XmlArray("SubtypesArray"), XmlArrayItem("Subtype")]
        public XtSubtype[] SubtypesArray
        {
            get
            {
                // Builds a fresh array on every get, so editing the returned array never changes
                // the descriptor.
                return _subtypes.Select(x => new XtSubtype { Key = x.Key, Value = x.Value }).ToArray();
            }
            set
            {
                // A null array, such as a missing SubtypesArray element, keeps the current
                // subtypes instead of clearing them.
                if (value == null) return;
                // Duplicate keys in the incoming array make ToDictionary throw ArgumentException.
                _subtypes = value.ToDictionary(x => x.Key, x => x.Value);
            }
        }

        /// <summary>
        /// Describes a pair of element - value that represents a pair of DataSourceSubtype enum and subtype value. 
        /// <para>Needed for XML serialization.</para>
        /// </summary>
        [NotInternalized]
        public sealed class XtSubtype
        {
            /// <summary>
            /// The enum element of the subtype.
            /// </summary>
            /// <value>The key.</value>
            [XmlElement("Key")]
            public DataSourceSubtype Key { get; set; }

            /// <summary>
            /// The value of the subtype.
            /// </summary>
            /// <value>The value.</value>
            [XmlElement("Value", typeof(int))]
            [XmlElement("StringValue", typeof(string))]
            public object Value { get; set; }
        }
    }
}
