/*
 * Builds Excel column lists from a layer's field layout, finds a running Excel instance and the
 * table list object that mirrors an attribute table, and writes Excel cell values back into
 * geodatabase rows. The comInvoker field is created once by EnsureValueConverter and then reused
 * by every value conversion in SetFieldValue and ApplySubtypeDefaults. When rows are written,
 * ApplyFieldDefaults fills the index-keyed defaults dictionary, with subtype defaults applied
 * first. SetValues then pushes each cell through SetFieldValue, which maps coded-domain text,
 * converts the value to the field type and handles specific COM errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Microsoft.Office.Interop.Excel;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core.Enums;
using Application = Microsoft.Office.Interop.Excel.Application;

namespace BriteTra.Executors
{
    public sealed partial class ExcelDataTransferManager
    {
        /// <summary>
        /// Returns an empty list when the table lacks either field interface. Failures on
        /// individual fields are swallowed, so a bad field only drops its own column.
        /// </summary>
        private static IReadOnlyList<ColumnDefinition2> BuildExportColumns(IAttributeTable table, IReadOnlyList<string> fields = null)
        {
            var result = new List<ColumnDefinition2>();

            if (table is IOrderedLayerFields orderedFields && table is ITableFields tableFields)
            {
                var fieldInfos = orderedFields.FieldInfos;

                // The requested field list is honoured only for a geodatabase table with an OID.
                // In every other case, execution falls through to the full layout below and the
                // list is ignored.
                if (fields != null)
                {
                    if (table is ITable gdbTable && gdbTable.HasOID)
                    {
                        var oidFieldName = gdbTable.OIDFieldName;

                        // The OID column always comes first in this mode, ahead of the requested
                        // fields.
                        result.Add(new ColumnDefinition2
                        {
                            Field = tableFields.get_Field(tableFields.FindField(oidFieldName)),
                            FieldInfo = fieldInfos.Find(oidFieldName),
                        });

                        // ReSharper disable once LoopCanBePartlyConvertedToQuery
                        foreach (var fieldName in fields)
                        {
                            try
                            {
                                var index = tableFields.FindField(fieldName);
                                if (index < 0) continue;

                                var rawField = tableFields.get_Field(index);
                                var type = rawField.Type;
                                // The OID is skipped here because it was already added above, so
                                // it never appears twice.
                                if (!IsSupportedFieldType(type) || type == esriFieldType.esriFieldTypeOID) continue;

                                var fieldInfo = fieldInfos.Find(fieldName);
                                if (!fieldInfo.Visible) continue;

                                result.Add(new ColumnDefinition2
                                {
                                    Field = rawField,
                                    FieldInfo = fieldInfo,
                                });
                            }
                            catch { }
                        }
                        // Columns follow the caller's order, not the layer's field order.
                        return result;
                    }
                }
                
                // Without a usable field list, the layer's field order is walked. Hidden fields
                // are dropped, but the OID is kept even when hidden.
                var fieldCount = fieldInfos.Count;
                var index2 = 0;
                while (index2 < fieldCount)
                {
                    try
                    {
                        var fieldInfo = fieldInfos.get_FieldInfo(index2);
                        var fieldName = fieldInfos.get_FieldName(index2);
                        var tableFieldsIndex = tableFields.FindField(fieldName);
                        if (tableFieldsIndex >= 0)
                        {
                            var rawField = tableFields.get_Field(tableFieldsIndex);
                            if (IsSupportedFieldType(rawField.Type)
                                && (fieldInfo.Visible || rawField.Type == esriFieldType.esriFieldTypeOID))
                            {
                                result.Add(new ColumnDefinition2
                                {
                                    Field = rawField,
                                    FieldInfo = fieldInfo,
                                });
                            }
                        }
                    }
                    catch { }

                    index2++;
                }
            }

            return result;
        }

        /// <summary>
        /// Throws for a null application. Otherwise it wraps the application in a new ComInvoker
        /// and returns the last out value of ReadWorkbookCells, discarding the other two.
        /// </summary>
        internal static string GetExcelVersion(Application excelApplication)
        {
            if (excelApplication == null) throw new ArgumentNullException(nameof(excelApplication));

            var invoker = new ComInvoker(excelApplication);
            ReadWorkbookCells(excelApplication, invoker, out _, out _, out var excelTableRange);

            return excelTableRange;
        }

        /// <summary>
        /// The visible flag is true only when a new Excel instance had to be created, because no
        /// running one was found.
        /// </summary>
        private Application GetOrCreateExcelApplication(out bool visible)
        {
            visible = false;
            Application result = null;

            try
            {
                var activeObject = IxdaVan.ExcelHelpers.GetRunningExcel();
                if (activeObject == null)
                {
                    result = new ApplicationClass();
                    visible = true;
                }
                else result = activeObject;
            }
            finally
            {
                // This runs in finally, so comInvoker is initialised even if getting the
                // application throws, possibly with a null application. Once set, it is never
                // replaced.
                EnsureValueConverter(result);
            }

            return result;
        }

        /// <summary>
        /// Returns null for a null feature class. Otherwise it returns an empty geometry of the
        /// class's shape type and spatial reference, with Z and M awareness matching the shape
        /// field's geometry definition.
        /// </summary>
        private static IGeometry CreateShapeGeometry(IFeatureClass fc)
        {
            if (fc == null) return null;

            var result = SoldeVik.Utils.AL.GeometryUtils.CreateEmptyGeometry(fc.ShapeType, ((IGeoDataset)fc).SpatialReference);

            int fieldIndex = fc.FindField(fc.ShapeFieldName);
            var gd = fc.Fields.get_Field(fieldIndex).GeometryDef;
            if (gd.HasZ)
            {
                var zGeometry = result as IZAware;
                if (zGeometry != null) zGeometry.ZAware = true;
            }
            if (gd.HasM && result is IMAware) ((IMAware)result).MAware = true;

            return result;
        }

        /// <summary>
        /// Keys are field indexes. A default only fills an entry that is missing or null, so values
        /// already supplied win over defaults.
        /// </summary>
        private void ApplyFieldDefaults(IRow row, IDictionary<int, object> defaultValues)
        {
            // Subtype defaults run first so that, for each field, they take precedence over the
            // field's own default. They also set the row's subtype code.
            ApplySubtypeDefaults(row, defaultValues);
            var fields = row.Fields;

            var count = fields.FieldCount;
            var index = 0;
            while (index < count)
            {
                var field = fields.get_Field(index);
                if (field.Editable)
                {
                    var defaultValue = field.DefaultValue;
                    if (defaultValue != null)
                    {
                        // Example: if defaultValues already holds a non-null value at index 4,
                        // field 4's default is not applied. A null entry at index 4 is replaced.
                        if (!defaultValues.TryGetValue(index, out var currentValue) || currentValue == null)
                        {
                            defaultValues[index] = defaultValue;
                        }
                    }
                }

                index++;
            }
        }

        private void ApplySubtypeDefaults(IRow row, IDictionary<int, object> defaultValues)
        {
            // Returns without changes unless both the row and its table support subtypes and the
            // table actually has a subtype field.
            if (!(row is IRowSubtypes rowSubtypes)) return;

            if (!(row.Table is ISubtypes subtypes) || !subtypes.HasSubtype) return;

            var index = subtypes.SubtypeFieldIndex;
            if (index < 0) return;

            // The subtype code comes from the supplied value when it converts to int. When there
            // is no entry or the conversion fails, the table's default subtype code is used.
            if (!defaultValues.TryGetValue(index, out var subtypeValue) || !TryGetDataTypedValue(subtypeValue, comInvoker, out int subtypeCode))
                subtypeCode = subtypes.DefaultSubtypeCode;
            rowSubtypes.SubtypeCode = subtypeCode;

            // The resolved code is written back as an int. The later default-filling passes then
            // see a non-null value and leave the subtype field alone.
            defaultValues[index] = subtypeCode;

            var count = row.Fields.FieldCount;
            index = 0;
            while (index < count)
            {
                var field = row.Fields.get_Field(index);
                if (field.Editable)
                {
                    // Defaults are looked up per field name for the resolved subtype code, so
                    // different subtypes can produce different defaults.
                    var defaultValue = subtypes.get_DefaultValue(subtypeCode, field.Name);
                    if (defaultValue != null)
                    {
                        if (!defaultValues.TryGetValue(index, out var currentValue) || currentValue == null)
                        {
                            defaultValues[index] = defaultValue;
                        }
                    }
                }

                index++;
            }
        }

        /// <summary>
        /// Delegates to VerifyCancellation with OperationCanceledException as the exception type.
        /// </summary>
        private static void CheckCancellation(TrackCancelHelper trackCancel)
        {
            trackCancel.VerifyCancellation<OperationCanceledException>();
        }

        /// <summary>
        /// indexes and values are parallel arrays. values must be at least as long as indexes, or
        /// indexing past its end throws.
        /// </summary>
        private void SetValues(IRow row, int[] indexes, object[] values)
        {
            var index = 0;
            int count = indexes.Length;
            while (index < count)
            {
                SetFieldValue(row, indexes[index], values[index]);
                index++;
            }
        }

        private void SetFieldValue(IRow row, int index, object value)
        {
            try
            {
                var field = row.Fields.get_Field(index);
                // Excluded and non-editable fields are silently left untouched.
                if (excludedFieldNames.Contains(field.Name)) return;

                if (!field.Editable) return;

                var format = CodedDomainExportFormat;
                if (format != CodedDomainExportFormat.CodeOnly && field.Domain is ICodedValueDomain domain)
                {
                    switch (format)
                    {
                        case CodedDomainExportFormat.NameOnly:
                            // Replaces the value with the Key of the first sorted-domain entry
                            // whose Value equals it. When that lookup yields a null key, the
                            // original value is kept.
                            value = IxdaVan.DomainExtensions.ToSortedList(domain).FirstOrDefault(p => Equals(p.Value, value)).Key ?? value;

                            break;

                        case CodedDomainExportFormat.NameWithCode:
                            var valueText = Convert.ToString(value);
                            // Cell text is cut at the first NbspPadding occurrence, so "X"
                            // followed by the padding and more text becomes "X". Text without the
                            // padding is left as is.
                            var index2 = valueText.IndexOf(NbspPadding, StringComparison.Ordinal);
                            if (index2 >= 0) value = valueText.Substring(0, index2);

                            break;

                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }

                // A failed conversion to a numeric or date type becomes DBNull rather than an
                // error. Field types not listed here pass through with the value unchanged.
                switch (field.Type)
                {
                    case esriFieldType.esriFieldTypeSmallInteger:
                        value = TryGetDataTypedValue(value, comInvoker, out short shortValue) ? (object)shortValue : DBNull.Value;
                        break;

                    case esriFieldType.esriFieldTypeInteger:
                        value = TryGetDataTypedValue(value, comInvoker, out int intValue) ? (object)intValue : DBNull.Value;
                        break;

                    case esriFieldType.esriFieldTypeSingle:
                        value = TryGetDataTypedValue(value, comInvoker, out float floatValue) ? (object)floatValue : DBNull.Value;
                        break;

                    case esriFieldType.esriFieldTypeDouble:
                        value = TryGetDataTypedValue(value, comInvoker, out double doubleValue) ? (object)doubleValue : DBNull.Value;
                        break;

                    case esriFieldType.esriFieldTypeString:
                        value = value == null ? (object)DBNull.Value : ToStringValue(value, comInvoker);
                        break;

                    case esriFieldType.esriFieldTypeDate:
                        value = TryGetDataTypedValue(value, comInvoker, out DateTime dateTimeValue) ? (object)dateTimeValue : DBNull.Value;
                        break;

                    case esriFieldType.esriFieldTypeOID:
                    case esriFieldType.esriFieldTypeGeometry:
                    case esriFieldType.esriFieldTypeBlob:
                    case esriFieldType.esriFieldTypeRaster:
                    case esriFieldType.esriFieldTypeGUID:
                    case esriFieldType.esriFieldTypeGlobalID:
                    case esriFieldType.esriFieldTypeXML:
                        // These field types are never written from Excel, so the method returns
                        // before set_Value.
                        return;
                }

                // A value the field rejects, for example one outside its domain, is replaced by
                // DBNull.
                if (!field.CheckValue(value))
                {
                    value = DBNull.Value;
                }

                // Non-nullable fields receive null instead of DBNull.
                if (!field.IsNullable && Convert.IsDBNull(value))
                {
                    value = null;
                }

                row.set_Value(index, value);
            }
            catch (COMException exception)
            {
                // Only these two COM error codes are handled. The first skips the field and the
                // second retries with null. Any other COM error is rethrown.
                if (exception.ErrorCode == unchecked((int)0x80040658))
                {
                    return;
                }
                if (exception.ErrorCode == unchecked((int)0x80040659))
                {
                    row.set_Value(index, null);
                    return;
                }
                throw;
            }
        }

        public bool HasChangedInExcel(IAttributeTable table)
        {
            // True only when the table has a registered edit session and its Excel list object
            // reports being tracked.
            return editSessions.TryGetValue(table, out var excelListObject) && excelListObject.IsTracked();
        }

        public bool IsBeingEditedInExcel(IAttributeTable table)
        {
            // Checks run in order and short-circuit. The Excel table search runs last, and it can
            // unregister the table as a side effect.
            return ExportAttributesToExcelFileExecutor.IsSupportedExcelVersionInstalled()
                && CanImportFromExcel(table) && TryFindExcelTable(table, out _, out _, out _);
        }

        /// <summary>
        /// Searches the open workbook named by workbookName for a list object whose name matches
        /// the table name, ignoring case, and reports the containing sheet.
        /// </summary>
        private bool TryFindExcelTable(IAttributeTable table, out Application excelApplication, out Workbook workbook,
            out Worksheet worksheet)
        {
            excelApplication = null;
            workbook = null;
            worksheet = null;

            var name = GetTableName(table);
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            var result = false;

            try
            {
                excelApplication = IxdaVan.ExcelHelpers.GetRunningExcel();
                if (excelApplication != null)
                {
                    workbook = excelApplication.Workbooks[workbookName];
                    if (workbook != null)
                    {
                        // ReSharper disable once LoopCanBePartlyConvertedToQuery
                        foreach (Worksheet sheet in workbook.Sheets)
                        {
                            foreach (ListObject listObject in sheet.ListObjects)
                            {
                                if (string.Equals(listObject.Name, name, StringComparison.OrdinalIgnoreCase))
                                {
                                    worksheet = sheet;
                                    // Returning here leaves result false, so the finally block
                                    // does not unregister a table that was found.
                                    return true;
                                }
                            }
                        }
                    }
                }
                // Reaching this point means no running Excel, no workbook or no matching list
                // object. The finally block then unregisters the table and false is returned.
                result = true;
            }
            catch (COMException)
            {
                // A COM failure during the search is treated like "not found". A non-COM exception
                // leaves result false and propagates without unregistering.
                result = true;
            }
            finally
            {
                if (result) UnregisterTable(table);
            }

            return false;
        }
        
        /// <summary>
        /// Creates the ComInvoker lazily on first call. Later calls keep the existing invoker, even
        /// if a different application is passed.
        /// </summary>
        private void EnsureValueConverter(Application excelApplication)
        {
            if (comInvoker == null)
            {
                comInvoker = new ComInvoker(excelApplication);
            }
        }
    }
}
