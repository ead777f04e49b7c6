/*
 * Writes one table row per imported raster dataset: the dataset's name plus any resolved attribute
 * values. The constructor resolves attribute field names for the raster data table. The output
 * table is created lazily on the first PopulateDataset call, which builds the field set, deletes
 * any existing table of the corrected name, creates the table, and binds field indexes. The later
 * calls reuse that table through the OutputTable property and insert a row each.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using BriteTra.Executors.Kml.ImportFromKml;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
    internal class RasterDataTableWriter : BaseRasterImporter
    {
        private ITable outputTable;

        protected internal sealed override ITable OutputTable
        {
            get { return outputTable; }

            protected set { outputTable = value; }
        }

        /// <summary>
        /// Always false for this writer.
        /// </summary>
        protected internal sealed override bool KeepIntermediates
        {
            get { return false; }
        }

        private ServiceField nameField;

        internal RasterDataTableWriter(KmlImportOptions paramOptions, ISpatialReference paramISpatialReference, INamedDescribed paramBC)
            : base(paramOptions, paramISpatialReference, paramBC)
        {
            ResolveFieldNames(AttributeFieldOwner.RasterDataTable);
        }

        /// <summary>
        /// The workspace may rename fields during correction, so attribute indexes are rebound
        /// afterwards. The name field is found again by alias, and its index and possibly changed
        /// physical name are recorded.
        /// </summary>
        protected override IFields CreateFields()
        {
            IFields retval;
            IFieldsEdit fieldsEdit = new FieldsClass();
            IFieldEdit idField = ServiceField.ObjectIdField.CreateField();
            fieldsEdit.AddField(idField);

            nameField = ServiceField.DatasetNameField;
            IFieldEdit nameFieldEdit = nameField.CreateField();
            fieldsEdit.AddField(nameFieldEdit);
            AddFieldsToTable(ref fieldsEdit);

            IFields dbCorrectedFields = fieldsEdit;
            DatasetUtils.CorrectFields(Options.OutputWorkspace, ref dbCorrectedFields);
            BindFieldIndexes(dbCorrectedFields);
            int nameFieldNum = dbCorrectedFields.FindFieldByAliasName(nameField.FieldName);
            nameField.Index = nameFieldNum;
            nameField.FieldName = dbCorrectedFields.Field[nameFieldNum].Name;
            retval = dbCorrectedFields;
            return retval;
        }

        /// <summary>
        /// Only attribute values whose key equals one of this writer's AttributeFields, and which
        /// have a bound index, are written. A value whose coercion to the column type gives null is
        /// skipped, leaving that column unset.
        /// </summary>
        protected override void PopulateDataset(IDataset paramDataset, Dictionary<AttributeField, object> paramOptsFields)
        {
            if (OutputTable == null)
                OutputTable = CreateOutputTable();

            // When table creation gives null, the row is dropped silently.
            if (OutputTable == null)
                return;

            IRowBuffer originalRowBuffer = null;
            ICursor originalCursor = null;
            try
            {
                originalRowBuffer = OutputTable.CreateRowBuffer();
                originalCursor = OutputTable.Insert(true);
                // A missing name-field index throws here, and the catch below logs it, so no row
                // is inserted.
                if (!nameField.Index.HasValue)
                    throw new ApplicationException();
                originalRowBuffer.Value[nameField.Index.Value] = paramDataset.Name;

                foreach (KeyValuePair<AttributeField, object> opt in paramOptsFields)
                {
                    AttributeField reqF = null;
                    if ((reqF = AttributeFields.FirstOrDefault(p => Equals(p, opt.Key))) != null)
                    {
                        if (reqF.Index != null)
                        {
                            int reqFIndex = reqF.Index.Value;
                            object oVal = SchemaHelper.CoerceFieldValue(originalRowBuffer.Fields.Field[reqFIndex], opt.Value);
                            if (oVal != null)
                                originalRowBuffer.Value[reqFIndex] = oVal;
                        }
                    }
                }
                // The cursor was opened as a buffered insert cursor, so Flush is needed to write
                // the row before the cursor is released.
                originalCursor.InsertRow(originalRowBuffer);
                originalCursor.Flush();
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
            finally
            {
                // The COM cursor and row buffer are released whether or not the insert succeeded.
                if (originalCursor != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(originalCursor);
                if (originalRowBuffer != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(originalRowBuffer);
            }
        }

        protected override string GetOutputPath()
        {
            // Uses the uncorrected basename, while CreateOutputTable creates the table under the
            // corrected name.
            return Path.Combine(Options.OutputWorkspace.PathName, Options.OutputDatasetBasename);
        }

        /// <summary>
        /// CreateFields runs before the existence check, so the field set is built even when an old
        /// table is then replaced. Indexes are bound again against the final fields after creation.
        /// </summary>
        private ITable CreateOutputTable()
        {
            var intendedName = DatasetUtils.CorrectDatasetName(Options.OutputWorkspace, Options.OutputDatasetBasename, true);
            var correctFields = CreateFields();
            if (DatasetUtils.NameExists(Options.OutputWorkspace, esriDatasetType.esriDTTable, intendedName))
                DatasetUtils.RemoveDatasetForcibly(Options.OutputWorkspace, esriDatasetType.esriDTTable, intendedName);
            ITable newTable = TableUtils.CreateTable(Options.OutputWorkspace, intendedName, correctFields, "");
            BindFieldIndexes(correctFields);
            return newTable;
        }
    }
}
