/*
 * Writes table rows to an XML file, creating nothing until the first row arrives. That first
 * WriteRow opens the file and writes a root element carrying the table name, a block with one
 * element per column name, and an open container for rows. Each row then becomes an element with
 * one child per value, formatted by the base class's FormatValue. Dispose closes the container and
 * root and releases the file; until it runs, the document is unfinished.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace IxdaVan
{
    internal sealed class XmlColumnWriter: XmlTableWriterBase, IDisposable
    {
        private readonly string filePath;
        private readonly string tableName;
        private XmlWriter writer;

        public XmlColumnWriter(string filePath, string tableName, IEnumerable<string> columns) : base(columns)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", 57991));
            }
            if (tableName == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", 58468));
            }
            // Checked after the base constructor has already received columns.
            if (columns == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", 63536));
            }

            this.filePath = filePath;
            this.tableName = tableName;
        }

        public string FilePath
        {
            get
            {
                return filePath;
            }
        }

        public override void WriteRow(params object[] row)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }
            // With three columns, a row must hold exactly three values; a two-value row throws
            // before any file is created.
            if (row.Length != Columns.Count)
            {
                throw new ArgumentException(StringLookup.Decrypt("", 63629), "row");
            }

            if (writer == null)
            {
                // CloseOutput makes closing the writer also close the underlying file stream.
                XmlWriterSettings ws = new XmlWriterSettings { CloseOutput = true };

                writer = XmlWriter.Create(filePath, ws);
                // Passing false writes standalone="no" in the XML declaration.
                writer.WriteStartDocument(false);
                writer.WriteStartElement(StringLookup.Decrypt("", 62876));
                writer.WriteAttributeString(StringLookup.Decrypt("", 60445), tableName);
                
                writer.WriteStartElement(StringLookup.Decrypt("", 58844));
                foreach (var c in Columns)
                {
                    writer.WriteElementString(StringLookup.Decrypt("", 58196), c);
                }
                writer.WriteEndElement();

                // Left open on purpose: every row is nested inside it, and Dispose writes its end
                // tag.
                writer.WriteStartElement(StringLookup.Decrypt("", 59729));
            }

            writer.WriteStartElement(StringLookup.Decrypt("", 61083));

            foreach (var o in row)
            {
                writer.WriteElementString(StringLookup.Decrypt("", 58246), FormatValue(o));
            }

            writer.WriteEndElement();
        }

        public void Dispose()
        {
            // When no row was ever written, no file exists and there is nothing to close.
            if (writer != null)
            {
                try
                {
                    // Ends the rows container; WriteEndDocument then closes the root element still
                    // open.
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Close();
                }
                catch
                {
                    // Suppressed.
                }
                finally
                {
                    // Runs even when closing failed, and setting the field to null makes a
                    // repeated Dispose do nothing.
                    writer.Dispose();
                    writer = null;
                }
            }
        }
    }
}
