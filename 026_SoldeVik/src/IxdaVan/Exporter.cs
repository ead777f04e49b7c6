/*
 * Builds an in-memory XML table. The constructor creates a root element carrying the data set
 * name, a columns element with one child per column name, and an empty values element. Each
 * WriteStatisticRecord call appends one record element with one child per value, in column order,
 * each holding the text FormatValue produces. The finished XmlDocument is read through Document;
 * nothing here saves it. OptionFlags is a separate holder of three boolean settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace IxdaVan
{
    // ---------------------------------------------------------------------------------------------
    internal abstract class XmlTableWriterBase
    {
        private readonly List<String> mColumns;

        protected XmlTableWriterBase(IEnumerable<string> columns)
        {
            // Copying the sequence fixes the column count that WriteStatisticRecord checks against
            // at construction time.
            mColumns = new List<String>(columns);
        }

        protected List<String> Columns
        {
            get { return mColumns; }
        }

        public abstract void WriteStatisticRecord(params Object[] values);

        /// <summary>
        /// Text for one cell; Convert.ToString formats numbers and dates with the current culture
        /// and yields an empty string for null.
        /// </summary>
        protected virtual string FormatValue(object value)
        {
            return Convert.ToString(value);
        }
    }

    // ---------------------------------------------------------------------------------------------
    internal sealed class XmlTableWriter : XmlTableWriterBase
    {
        private readonly XmlDocument mDoc;
        private readonly XmlElement mMainNode;

        // -----------------------------------------------------------------------------------------
        #region Constructor(s)

        public XmlTableWriter(String dataSet, IEnumerable<string> columns)
            : base(columns)
        {
            if (dataSet == null)
                throw new ArgumentNullException(Resources.Strings.SettingDatasetName);

            if (columns == null)
                throw new ArgumentNullException(Resources.Strings.SettingColumnsName);

            mDoc = new XmlDocument();
            mDoc.CreateXmlDeclaration(Exchange.Xml.Version.Current, Encoding.UTF8.WebName, null);
            XmlElement root = mDoc.CreateElement(Key.Dataset);
            
            // The data set name is stored as an attribute on the root element rather than as its
            // text.
            XmlAttribute att = mDoc.CreateAttribute(Attribute.Value);
            att.Value = dataSet;
            root.Attributes.Append(att);
            mDoc.AppendChild(root);

            var cols = mDoc.CreateElement(Key.Columns);
            // Column names are written in the order given, which is the order that record values
            // must follow.
            foreach (var col in Columns)
            {
                var column = mDoc.CreateElement(Key.Column);
                column.InnerText = col;

                cols.AppendChild(column);
            }
            root.AppendChild(cols);

            // Kept as a field so each record is appended under this element, after the columns
            // element.
            mMainNode = mDoc.CreateElement(Key.Values);
            root.AppendChild(mMainNode);
        }

        #endregion Constructor(s)

        // -----------------------------------------------------------------------------------------
        #region Public Properties

        public System.Xml.XmlDocument Document
        {
            get { return mDoc; }
        }

        #endregion Public Properties

        // -----------------------------------------------------------------------------------------
        #region Public Methods

        public override void WriteStatisticRecord(params object[] values)
        {
            if (values == null)
                throw new ArgumentNullException("Write To Document");
            // A record needs exactly one value per column; with columns Name and Count,
            // WriteStatisticRecord("Open", 3) appends a record with cells "Open" and "3", while
            // passing three values throws.
            if (values.Length != Columns.Count)
                throw new ArgumentException(Resources.Strings.SettingColumnsLengthError, "Write To Document");

            XmlElement node = mDoc.CreateElement(Key.Record);

            foreach (object val in values)
            {
                XmlElement el = mDoc.CreateElement(Key.SingleColumn);
                // Values are matched to columns only by position, since the cell elements carry no
                // column name.
                el.InnerText = FormatValue(val);

                node.AppendChild(el);
            }

            mMainNode.AppendChild(node);
        }

        #endregion Public Methods
    }

    // ---------------------------------------------------------------------------------------------
    internal sealed class OptionFlags
    {
        /// <summary>
        /// Three independent flags that start as false and accept any value without checks.
        /// </summary>
        private bool m_flagOne;
        public bool FlagOne
        {
            get { return m_flagOne; }
            set { m_flagOne = value; }
        }

        private bool m_flagTwo;
        public bool FlagTwo
        {
            get { return m_flagTwo; }
            set { m_flagTwo = value; }
        }

        private bool m_flagThree;
        public bool FlagThree
        {
            get { return m_flagThree; }
            set { m_flagThree = value; }
        }
    } // class OptionFlags
} // namespace
