/*
 * Streams a spreadsheet workbook to a file, one sheet and one row at a time, with cell writing,
 * styles and shared strings handed to a SpreadsheetExporter. Construction creates the document,
 * its workbook part and an empty Sheets list. Callers then repeat StartSheet, then StartRow, the
 * Write calls and FinishRow for each row, then FinishSheet. Finish comes after the last sheet, and
 * Dispose releases the writer and document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using IxdaVan;

namespace SoldeVik.SoldeVikAGP.Tools.TableToExcel.OpenXML
{
    [Serializable]
    internal sealed class OpenXmlHelper : MarshalByRefObject, IDisposable
    {
        private readonly string _fileName;
        private bool _disposed;
        private SpreadsheetExporter _openXmlWriterHelper;
        private SpreadsheetDocument _spreadsheetDocument;

        /// <summary>
        /// Holds a value only between StartSheet and FinishSheet, while one worksheet part is being
        /// streamed.
        /// </summary>
        private OpenXmlWriter _writer;
        private WorkbookPart _workbookPart;
        private WorksheetPart _worksheetPart;

        public OpenXmlHelper(string fileName) : this(fileName, false)
        {
        }

        /// <summary>
        /// A null fileName throws. Unless keepExistingWorkbook is true, any existing file is
        /// deleted first. The empty Sheets element appended here is the list that StartSheet
        /// appends to.
        /// </summary>
        public OpenXmlHelper(string fileName, bool keepExistingWorkbook = false)
        {
            _fileName = fileName ?? throw new ArgumentNullException(nameof(fileName));

            if (!keepExistingWorkbook)
            {
                if (File.Exists(_fileName))
                {
                    File.Delete(_fileName);
                }
            }

            _spreadsheetDocument = SpreadsheetDocument.Create(_fileName, SpreadsheetDocumentType.Workbook);
            var workbookPart = _spreadsheetDocument.AddWorkbookPart();
            _workbookPart = workbookPart;
            _openXmlWriterHelper = new SpreadsheetExporter();
            _openXmlWriterHelper.WriteWorkbookStyles(workbookPart);

            workbookPart.Workbook = new Workbook();
            workbookPart.Workbook.AppendChild(new Sheets());
        }

        /// <summary>
        /// Starts at 1 and rises after each StartSheet, so successive sheets get ids 1, 2, 3 and so
        /// on.
        /// </summary>
        private int _sheetId = 1;

        public void StartSheet(string sheetName)
        {
            // Each call replaces _worksheetPart and _writer, so the previous sheet must be
            // finished with FinishSheet first.
            var newPart = _workbookPart.AddNewPart<WorksheetPart>();
            _worksheetPart = newPart;

            Sheet sheet = new Sheet()
            {
                Id = _workbookPart.GetIdOfPart(_worksheetPart),
                SheetId = Convert.ToUInt32(_sheetId),
                Name = sheetName
            };

            _workbookPart.Workbook.Sheets.Append(sheet);
            _writer = OpenXmlWriter.Create(_worksheetPart);
            // Worksheet and SheetData stay open here, and FinishSheet's two WriteEndElement calls
            // close them in reverse order.
            _writer.WriteStartElement(new Worksheet());
            _writer.WriteStartElement(new SheetData());
            _sheetId++;
        }

        public void FinishSheet()
        {
            _writer.WriteEndElement();
            _writer.WriteEndElement();
            _writer.Close();
            _writer.Dispose();
            _writer = null;
        }

        public void StartRow()
        {
            _writer.WriteStartElement(new Row());
        }

        public void WriteHeaderValue(string value)
        {
            // Header cells always use the shared-string type and style index 2, which is passed
            // both as the "s" attribute text "2" and to WriteCell.
            string dataTypeString = new EnumValue<CellValues>(CellValues.SharedString).InnerText;
            List<OpenXmlAttribute> oaList = new List<OpenXmlAttribute>();
            oaList.Add(new OpenXmlAttribute("s", null, string.Format("{0}", 2)));
            _openXmlWriterHelper.WriteCell(_writer, value, dataTypeString, 2, oaList);
        }

        public void WriteRowValue(string value, string dataTypeString, int styleId)
        {
            // The style id goes both into the "s" attribute text, for example 5 becomes "5", and
            // to WriteCell.
            var openXmlAttributes = new List<OpenXmlAttribute>()
            {
                new OpenXmlAttribute("s", null, $"{styleId}")
            };

            _openXmlWriterHelper.WriteCell(_writer, value, dataTypeString, styleId, openXmlAttributes);
        }

        /// <summary>
        /// Gives the enum's InnerText, the form WriteRowValue takes as dataTypeString.
        /// </summary>
        public string GetCellValuesString(CellValues cellValues)
        {
            return new EnumValue<CellValues>(cellValues).InnerText;
        }

        public void FinishRow()
        {
            // Closes the Row opened by StartRow, so each StartRow needs exactly one FinishRow.
            _writer.WriteEndElement();
        }

        public void Finish()
        {
            // Runs once after all sheets, because shared strings go into the workbook part rather
            // than into any one sheet.
            _openXmlWriterHelper.WriteSharedStrings(_spreadsheetDocument.WorkbookPart);
        }

        public void Save()
        {
            if (_disposed) throw new ObjectDisposedException(this.GetType().FullName);
            _writer.Close();
        }

        /// <summary>
        /// Reachable only through IDisposable, as in a using block. It disposes a still-open sheet
        /// writer before the document, and the _disposed flag turns later calls into no-ops.
        /// </summary>
        void IDisposable.Dispose()
        {
            if(!_disposed)
            {
                if (_writer != null)
                {
                    _writer.Dispose();
                    _writer = null;
                }
                if (_spreadsheetDocument != null)
                {
                    _spreadsheetDocument.Dispose();
                    _spreadsheetDocument = null;
                }
                _disposed = true;
            }
        }
    }
}
