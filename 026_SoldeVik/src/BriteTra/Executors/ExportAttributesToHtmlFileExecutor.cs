/*
 * Exports the rows of a data source's attribute table to an HTML file. It builds an XML document
 * from the rows and runs it through the XSL stylesheet. InternalExecute checks parameters, gets
 * field info and a cursor from the base class, and passes each row's values through a ValueManager
 * into an AttributeTableXmlBuilder. It then transforms the builder's document into FileName.
 * Progress and cancellation go through the TrackCancelHelper, and the COM cursor is released in a
 * finally block.
 */
using ESRI.ArcGIS.Geodatabase;
using System;
using System.Xml;
using System.Xml.Xsl;
using SoldeVik.Common.Converters;
using SoldeVik.Common;
using BriteTra.Resources;
using SoldeVik.Utils.Logging;

namespace BriteTra.Executors
{
    public sealed class ExportAttributesToHtmlFileExecutor : ExportAttributesToFileExecutor
    {
        public override string DefaultFileExtension
        {
            get { return ".html"; }
        }

        public XslCompiledTransform Stylesheet { get; set; }

        /// <summary>
        /// The base checks run first, so their exceptions come before the file name and stylesheet
        /// checks.
        /// </summary>
        protected override void ValidateParameters()
        {
            base.ValidateParameters();
            if (String.IsNullOrEmpty(FileName)) {
                throw new RequiredParameterNullException(Resource.EmptyOutputFile);
            }
            if (Stylesheet == null) {
                throw new RequiredParameterNullException(Resource.NoXslStylesheet);
            }
        }

        internal override void InternalExecute(TrackCancelHelper tch)
        {
            tch.Message = Resource.Executor_ValidatingParameters;
            ValidateParameters();
            tch.Message = Resource.PrepareSourceData;
            var fieldsInfo = PrepareFieldNamesAndIndices();
            ThrowIfCancelled(tch);
            ICursor cursor = null;
            try {
                int totalToProcess;
                PrepareDataSource(out cursor, out totalToProcess);
                ThrowIfCancelled(tch);
                tch.MinRange = 0;
                tch.MaxRange = 100;
                tch.StepValue = 1;
                tch.Message = String.Format(Resource.ExportAttributesExecutor_Message, 0, totalToProcess);
                int processed = 0;
                var tableBuilder = new AttributeTableXmlBuilder(SourceName, FieldNames);
                // With a null cursor the builder gets no rows, but the transform still writes an
                // output file.
                if (cursor != null) {
                    var vm = new ValueManager(DomainAndSubtypeDescriptions,
                                                DataSource.AttributeTable as ISubtypes,
                                                fieldsInfo);
                    // One buffer, sized to the field count, is refilled for every row before it
                    // goes to AddRow.
                    var values = new object[fieldsInfo.Count];
                    var timeStamp = DateTime.UtcNow;
                    IRow row;
                    while ((row = cursor.NextRow()) != null) {
                        ThrowIfCancelled(tch);
                        vm.FillWithValues(values, row, true);
                        tableBuilder.AddRow(values);
                        ++processed;
                        // Message and position are updated at most once per 100 ms. The row loop
                        // fills only 0–90 of the range and the transform supplies the rest: 450 of
                        // 1000 rows gives 450*90/1000 = 40 by integer division.
                        if ((DateTime.UtcNow - timeStamp).TotalMilliseconds > 100) {
                            timeStamp = DateTime.UtcNow;
                            tch.Message = String.Format(Resource.ExportAttributesExecutor_Message,
                                                        processed, totalToProcess);
                            tch.Position = processed * 90 / totalToProcess;
                        }
                    }
                }
                tch.Message = Resource.Transforming_XML_Msg;
                using (var writer = new XmlTextWriter(FileName, null)) {
                    ThrowIfCancelled(tch);
                    var document = tableBuilder.Document;
                    Stylesheet.Transform(document, writer);
                }
                tch.Position = 100;
            } finally {
                if (cursor != null) {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(cursor);
                }
            }
        }
    }
}
