/*
 * Holds nested helpers of ExcelDataTransferManager used when moving attribute data between ArcGIS
 * tables and Excel worksheets. TableExportParameters carries the table, a selection flag and a
 * field list; ColumnFormatter turns a coded-value domain into delimited text capped at 8,190
 * characters and gives cell ranges a read-only style plus optional custom Excel validation.
 * ExcelEditSession reacts to worksheet changes by recording changed row numbers per sheet in the
 * manager's selectedRowsByName map and the sheet name in usedNames, and CaptureUsedRange must set
 * its row and column baseline before changes are compared, or every change is skipped.
 * LayerDatasetWrapper unwraps a joined layer to its innermost base table so field lookups and the
 * feature class refer to that table.
 */
namespace BriteTra.Executors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using ClosedXML.Excel;

    using Drawing = System.Drawing;

    using ESRI.ArcGIS.Carto;
    using esriCarto = ESRI.ArcGIS.Carto;

    using ESRI.ArcGIS.Geodatabase;

    using Microsoft.Office.Interop.Excel;

    using Resources;

    using SoldeVik.IxdaVan.Core.Enums;

    using IxdaVan;

    using LayerUtils = SoldeVik.Utils.AL.LayerUtils;
    using TableUtils = SoldeVik.Utils.AL.TableUtils;

    using Excel = Microsoft.Office.Interop.Excel;


    public sealed partial class ExcelDataTransferManager
    {
        #region Public Class TableExportParameters
        public sealed class TableExportParameters
        {
            public ESRI.ArcGIS.Carto.IAttributeTable Table { get; set; }

            /// <summary>
            /// Starts as true, so it stays set unless the caller clears it.
            /// </summary>
            public bool UseSelection { get; set; } = true;

            public IReadOnlyList<string> FieldNames { get; set; }
        }
        #endregion

        #region Private Class ColumnFormatter
        private partial class ColumnFormatter
        {
            /// <summary>
            /// Joins the domain's coded values, in the order DomainExtensions.ToSortedList returns
            /// them, separated by the country setting. Each value is rendered as the code, the
            /// description, or the code, NbspPadding and the description, according to the
            /// manager-wide CodedDomainExportFormat. When useCodes is set, the text starts with the
            /// &lt;Empty&gt; marker. Entries are appended only while the total stays within 8,190
            /// characters.
            /// </summary>
            private string BuildCodedValueText( ICodedValueDomain domain, bool useCodes )
            {
                CodedDomainExportFormat format = default;
                var sb = new StringBuilder( 8_190 );
                if (useCodes) {
                    sb.Append( @"<Empty>" );
                }
                string delim = excelInfo.CountrySetting;
                foreach ( var codedValue in DomainExtensions.ToSortedList( domain ) )
                {
                    string str;
                    // The format comes from the shared static setting and is read again on every
                    // pass of the loop.
                    format = ExcelDataTransferManager.CodedDomainExportFormat;
                    switch ( format )
                    {
                        case CodedDomainExportFormat.Code:
                        {
                            str = Convert.ToString( codedValue.Key );
                            break;
                        }

                        case CodedDomainExportFormat.Description:
                        {
                            str = Convert.ToString( codedValue.Value );
                            break;
                        }

                        case CodedDomainExportFormat.CodeValue:
                        {
                            str = string.Format( @"{0}{1}{2}", codedValue.Key, ExcelDataTransferManager.NbspPadding, codedValue.Value );
                            break;
                        }

                        default:
                        {
                            // An enum value outside the three handled cases ends the whole build
                            // with an exception instead of skipping the entry.
                            throw new ArgumentOutOfRangeException();
                        }
                    }

                    int length = sb.Length;
                    // The delimiter counts only when text is already present. Example: with 8,185
                    // characters built, a one-character delimiter and a five-character value, the
                    // total is 8,191, which exceeds 8,190. The loop then stops, so that value and
                    // all later ones are dropped, even ones short enough to fit.
                    if (length + str.Length + (length > 0 ? delim.Length : 0) > 8_190)
                        break;
                    // The delimiter goes only between entries; when the <Empty> marker is present,
                    // it also separates the marker from the first value.
                    if (length > 0) {
                        sb.Append( delim );
                    }
                    sb.Append( str );
                }
                return sb.ToString();
            }

            /// <summary>
            /// Changes the range's existing validation to a stop-alert rule, passing the range
            /// domain's minimum and maximum as the two formula arguments.
            /// </summary>
            private static void ApplyRangeValidation( Range cellRange, IRangeDomain domain )
            {
                cellRange.Validation.Modify(
                    XlDVType.xlValidateCustom,
                    XlDVAlertStyle.xlValidAlertStop,
                    XlFormatConditionOperator.xlBetween,
                    domain.MinValue,
                    domain.MaxValue );
            }

            /// <summary>
            /// ApplyReadOnlyStyle always runs first. Custom input validation is added only when the
            /// manager-wide UseExcelValidation flag is on; with it off, the cells are styled but
            /// their input is not checked.
            /// </summary>
            public static void ApplyValidation( Range cellRange, esriFieldType? esriFieldType = null )
            {
                var range = cellRange;
                ApplyReadOnlyStyle( range );
                if (!ExcelDataTransferManager.UseExcelValidation) {
                    return;
                }
                ApplyInputValidation( cellRange, esriFieldType );
            }

            /// <summary>
            /// Adds a custom-formula validation with a stop alert. When a field type is given, its
            /// message from inputMessages is shown on selecting the cell; a type outside the seven
            /// keys makes the lookup throw KeyNotFoundException. Blank entries are checked rather
            /// than exempted, and no in-cell dropdown appears.
            /// </summary>
            private static void ApplyInputValidation( Range cellRange, esriFieldType? esriFieldType = null )
            {
                var exObj = cellRange;
                exObj.Validation.Add( XlDVType.xlValidateCustom, XlDVAlertStyle.xlValidAlertStop, Type.Missing, StringLookup.Decrypt( "", 63051 ), Type.Missing );
                if ( esriFieldType.HasValue )
                    exObj.Validation.InputMessage = inputMessages[esriFieldType.Value];

                exObj.Validation.IgnoreBlank = false;
                exObj.Validation.InCellDropdown = false;
            }

            /// <summary>
            /// Runs once before ColumnFormatter is first used. It converts the two colors to the
            /// OLE integers that Excel interop expects and maps each of seven field types to a
            /// resource message.
            /// </summary>
            static ColumnFormatter()
            {
                darkSlateGrayOleColor = Drawing.ColorTranslator.ToOle( Drawing.Color.DarkSlateGray );
                gainsboroOleColor = Drawing.ColorTranslator.ToOle( Drawing.Color.Gainsboro );
                inputMessages = new Dictionary<esriFieldType, string>
                {
                    [esriFieldType.esriFieldTypeSmallInteger] = Resource.ExcelDataTransferManager_Int16FieldValidationInputMsg,
                    [esriFieldType.esriFieldTypeInteger] = Resource.ExcelDataTransferManager_Int32FieldValidationInputMsg,
                    [esriFieldType.esriFieldTypeSingle] = Resource.ExcelDataTransferManager_FloatFieldValidationInputMsg,
                    [esriFieldType.esriFieldTypeDouble] = Resource.ExcelDataTransferManager_DoubleFieldValidationInputMsg,
                    [esriFieldType.esriFieldTypeString] = Resource.ExcelDataTransferManager_TextFieldValidationInputMsg,
                    [esriFieldType.esriFieldTypeDate] = Resource.ExcelDataTransferManager_DateFieldValidationInputMsg,
                    [esriFieldType.esriFieldTypeOID] = Resource.ExcelDataTransferManager_ObjectIdFieldValidationInputMsg
                };
            }
        }

        #endregion

        #region Private Class ExcelEditSession
        /// <summary>
        /// Follows changes on one sheet and records which rows were touched in the manager's shared
        /// per-sheet row sets. The row and column counts from the last capture serve as the
        /// baseline for telling inserts from deletes.
        /// </summary>
        private class ExcelEditSession
        {
            private ExcelDataTransferManager manager;
            private Excel.Application excelApp;
            private Workbook workbook;
            private readonly string sheetName;
            /// <summary>
            /// Row count of the used range as of the last capture or processed change.
            /// </summary>
            private int lastRowCount;
            private int lastColumnCount;

            /// <summary>
            /// Stores the size of the worksheet's used range so that the next change can be
            /// compared with it; the sender is ignored.
            /// </summary>
            private void CaptureUsedRange( object _, Range target )
            {
                lastRowCount = target.Worksheet.UsedRange.Rows.Count;
                lastColumnCount = target.Worksheet.UsedRange.Columns.Count;
            }

            private void OnSheetChanged( object _, Range target )
            {
                TrackRowChanges( target );
            }

            /// <summary>
            /// True when usedNames contains this session's sheet; TrackRowChanges adds a sheet's
            /// name there after recording a change.
            /// </summary>
            public bool IsTracked()
            {
                return manager.usedNames.Contains( sheetName );
            }

            /// <summary>
            /// Adds the rows of a change to the sheet's tracked set. When the used row count has
            /// grown, the row just after the changed block is also added. When it has shrunk,
            /// tracked rows equal to a changed row are removed, tracked rows below a changed row
            /// move up, and the changed rows themselves are kept out of the set.
            /// </summary>
            private void TrackRowChanges( Range target )
            {
                if (manager.dataRange == null) {
                    return;
                }
                // A column count different from the captured one, or a change starting right of
                // the captured columns, is skipped; the row bookkeeping only covers the captured
                // width.
                if (target?.Rows == null || target.Worksheet.UsedRange.Columns.Count != lastColumnCount || target.Column > lastColumnCount) {
                    return;
                }
                var targetHeaderRows = new HashSet<int>();
                var targetSheetName = target.Worksheet.Name;

                foreach (Range rows in target.Rows)
                {
                    targetHeaderRows.Add( rows.Row );
                }

                var removeRowKeys = new HashSet<int>();

                if (lastRowCount != target.Worksheet.UsedRange.Rows.Count)
                {
                    if ( manager.selectedRowsByName.ContainsKey( targetSheetName ) )
                    {
                        if (lastRowCount < target.Worksheet.UsedRange.Rows.Count)
                        {
                            // Example: a change spanning rows 5 and 6 that grows the sheet adds
                            // row 5 + 2 = 7, the row right after the block.
                            var insertedIdx = target.Rows.Row + target.Rows.Count;
                            manager.selectedRowsByName[targetSheetName].Add( insertedIdx );
                        }
                        else
                        {
                            // A copy is iterated because the loop removes and re-adds entries in
                            // the live set.
                            var existingHeaderRows = manager.selectedRowsByName[targetSheetName].ToList();

                            var r = 0;
                            while (r < existingHeaderRows.Count)
                            {
                                foreach (Range rows in target.Rows)
                                {
                                    //tracked row deleted
                                    if (rows.Row == existingHeaderRows[r])
                                        manager.selectedRowsByName[targetSheetName].Remove( existingHeaderRows[r] );

                                    //tracked row shifted up
                                    if (rows.Row < existingHeaderRows[r])
                                    {
                                        // Example: tracked row 10 with deleted row 4 is removed
                                        // and re-added as 9. The copy is decremented too, so a
                                        // tracked row moves up once for each deleted row above it
                                        // in the change.
                                        manager.selectedRowsByName[targetSheetName].Remove( existingHeaderRows[r] );
                                        existingHeaderRows[r]--;
                                        manager.selectedRowsByName[targetSheetName].Add( existingHeaderRows[r] );
                                    }

                                    //row deleted below tracked row
                                    if (rows.Row > existingHeaderRows[r] && lastRowCount > target.Worksheet.UsedRange.Rows.Count)
                                        removeRowKeys.Add( rows.Row );
                                }

                                r++;
                            }
                        }
                    }

                    //row(s) deleted
                    if (lastRowCount > target.Worksheet.UsedRange.Rows.Count)
                    {
                        foreach (Range rows in target.Rows)
                        {
                            removeRowKeys.Add( rows.Row );
                        }
                    }
                }
                // After deleted rows are dropped, the remaining rows are merged into the sheet's
                // existing set, or this change's set becomes the sheet's first entry.
                removeRowKeys.ForEach( r2 => targetHeaderRows.Remove( r2 ) );
                if ( manager.selectedRowsByName.ContainsKey( targetSheetName ) )
                    targetHeaderRows.ForEach( r2 => manager.selectedRowsByName[targetSheetName].Add( r2 ) );
                else
                    manager.selectedRowsByName.Add( targetSheetName, targetHeaderRows );

                // Resetting the baseline after each change makes the next insert or delete
                // comparison relative to the current state.
                lastRowCount = target.Worksheet.UsedRange.Rows.Count;

                if (!manager.usedNames.Contains(targetSheetName)) {
                    manager.usedNames.Add( targetSheetName );
                }
            }
        }
        #endregion

        #region Private Class LayerDatasetWrapper
        /// <summary>
        /// Wraps a layer's attribute table and, when the layer has joins, resolves the innermost
        /// source table behind the join chain, so that field indexes and the feature class come
        /// from that table.
        /// </summary>
        private class LayerDatasetWrapper
        {
            private readonly esriCarto.IAttributeTable attributeTable;
            private readonly esriCarto.IDisplayTable displayTable;
            private readonly bool isJoined;
            private readonly IRelQueryTable relQueryTable;
            private readonly ITable table;
            private readonly IFeatureClass featureClass;

            /// <summary>
            /// Throws ArgumentNullException for a null table. Join detection must run first because
            /// it decides whether the stored table is the resolved base table or the attribute
            /// table itself. Only a non-joined layer takes its feature class from
            /// TableUtils.GetTable.
            /// </summary>
            public LayerDatasetWrapper( esriCarto.IAttributeTable table )
            {
                var esriTable = table ?? throw new ArgumentNullException( nameof( table ) );

                attributeTable = esriTable;
                isJoined = IsJoinedLayer();

                displayTable = table as esriCarto.IDisplayTable;
                relQueryTable = (displayTable?.DisplayTable) as IRelQueryTable;
                this.table = (isJoined ? ResolveBaseTable( relQueryTable as ITable ) : (ITable)table);
                featureClass = (isJoined ? Table2 : TableUtils.GetTable( attributeTable )) as IFeatureClass;
            }

            public ITable Table2 => table;

            public IFeatureClass FeatureClass => featureClass;

            /// <summary>
            /// For a joined layer, a field owned by any table other than the base table gives -1. A
            /// base-table field has its qualified name reduced to the column part before FindField,
            /// which also returns -1 when the field is missing.
            /// </summary>
            public int FindFieldIndex( string fieldName )
            {
                var tName = fieldName;
                if (isJoined) {
                    var baseTable = FindBaseTableForField( fieldName );
                    if ( baseTable != Table2 )
                        return -1;

                    // If the base table's workspace has no ISQLSyntax, the name is looked up
                    // unchanged.
                    var workspace = (baseTable as IDataset)?.Workspace as ISQLSyntax;
                    if ( workspace != null )
                    {
                        workspace.ParseColumnName( fieldName, out _, out _, out _, out tName );
                        fieldName = tName;
                    }
                }
                return Table2.FindField( fieldName );
            }

            /// <summary>
            /// Delegates to the display table. The query filter is optional and passed through as
            /// null when omitted.
            /// </summary>
            public ISelectionSet SelectRows( esriSelectionType selectionType, esriSelectionOption selectionOption, IQueryFilter queryFilter = null )
            {
                return displayTable.SelectDisplayTable( queryFilter, selectionType, selectionOption, null );
            }

            /// <summary>
            /// Any exception during the join check counts as no join, so the wrapper falls back to
            /// the attribute table.
            /// </summary>
            private bool IsJoinedLayer()
            {
                try
                {
                    var joinableTable = attributeTable as esriCarto.IDisplayRelationshipClass;
                    return joinableTable != null && LayerUtils.HasJoins( joinableTable );
                }
                catch ( Exception )
                {
                    return false;
                }
            }

            /// <summary>
            /// Follows SourceTable through nested join tables until it reaches one that is not an
            /// IRelQueryTable. A layer joined twice is stepped through both levels.
            /// </summary>
            private static ITable ResolveBaseTable( ITable table )
            {
                while ( true )
                {
                    if ( !( table is IRelQueryTable relQueryTable ) ) return table;

                    table = relQueryTable.SourceTable;
                }
            }

            /// <summary>
            /// Returns null when there is no join table; FindFieldIndex then treats every field as
            /// foreign.
            /// </summary>
            private ITable FindBaseTableForField( string fieldName )
            {
                if ( relQueryTable == null )
                    return null;

                return ( (IRelQueryTableInfo)relQueryTable ).GetBaseTableOfField( fieldName );
            }
        }
        #endregion
    }
}
