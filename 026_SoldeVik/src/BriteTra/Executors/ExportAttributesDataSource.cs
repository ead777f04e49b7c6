/*
 * Lists the fields of an attribute table that are to be exported and opens cursors over the
 * table's rows. GetFieldInfos is a lazy iterator. It first settles which field names to use, then
 * reads them through the first interface the table implements: ILayerFields, then ITableFields,
 * and otherwise the plain ITable fields. CreateCursor passes the table, the filter and the
 * selection flag to a SelectionInputCursorCreator. Set FieldsToExport and UseSelectionIfAny before
 * enumerating or calling CreateCursor, because both are read only at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters;

namespace BriteTra.Executors
{
    public class ExportAttributesDataSource
    {
        private readonly IAttributeTable _table;

        /// <summary>
        /// The null check lets every other member use Table without testing it again.
        /// </summary>
        public ExportAttributesDataSource(IAttributeTable table)
        {
            if (table == null)
                throw new ArgumentNullException(nameof(table));
            _table = table;
        }

        public IAttributeTable Table
        {
            get { return _table; }
        }

        /// <summary>
        /// When this is null, GetFieldInfos uses the names in the table's ordered field list if
        /// there is one, and otherwise every field index.
        /// </summary>
        public IReadOnlyList<string> FieldsToExport { get; set; }

        /// <summary>
        /// Passed as UseSelection to the cursor creator, so by default a selection on the table
        /// limits the rows.
        /// </summary>
        public bool UseSelectionIfAny { get; set; } = true;

        public IEnumerable<FieldInfo> GetFieldInfos()
        {
            var infoSet = Table.AttributeTable as IOrderedLayerFields;
            var infoSetFields = infoSet != null ? infoSet.FieldInfos : null;
            var fieldsToExport = FieldsToExport;
            // The fallback list keeps the order of the IOrderedLayerFields entries, so the fields
            // that come out follow that order and not the raw field indices.
            if (fieldsToExport == null && infoSet != null)
                fieldsToExport =
                    Enumerable.Range(0, infoSetFields.Count).Select(infoSetFields.get_FieldName)
                        .ToList();

            {
                var layerFields = Table as ILayerFields;
                if (layerFields != null)
                {
                    var fieldCount = layerFields.FieldCount;
                    var fieldsToExport1 = fieldsToExport;
                    // Names that FindField cannot resolve return -1 and are dropped. For example,
                    // ["NAME","MISSING"] resolving to 3 and -1 yields only index 3, and the list
                    // order is kept.
                    var source = fieldsToExport1 != null ? Enumerable.Select(fieldsToExport1, layerFields.FindField).Where(fieldIndex => fieldIndex >= 0) : Enumerable.Range(0, fieldCount);
                    foreach (var index in source)
                    {
                        var fieldInfo3 = (IFieldInfo3) layerFields.get_FieldInfo(index);
                        // Hidden fields are skipped in this branch and in the ITableFields branch,
                        // but not in the last branch.
                        if (!fieldInfo3.Visible) continue;
                        var info = new FieldInfo(layerFields.get_Field(index), fieldInfo3);
                        info.Index = index;
                        yield return info;
                    }
                    // Stops the iteration here so that a table implementing both field interfaces
                    // is not listed twice.
                    yield break;
                }
            }
            {
                var tableFields = Table as ITableFields;
                if (tableFields != null)
                {
                    var tableFields1 = tableFields;
                    var fieldsToExport1 = fieldsToExport;
                    var source = fieldsToExport1 != null ? Enumerable.Select(fieldsToExport1, tableFields1.FindField).Where(fieldIndex => fieldIndex >= 0) : Enumerable.Range(0, tableFields.FieldCount);
                    foreach (var index in source)
                    {
                        var fieldInfo3 = (IFieldInfo3) tableFields.get_FieldInfo(index);
                        if (!fieldInfo3.Visible) continue;
                        var info = new FieldInfo(tableFields.get_Field(index), fieldInfo3);
                        info.Index = index;
                        yield return info;
                    }
                    yield break;
                }
            }
            {
                // Last branch: it reads the raw field collection, so FieldInfo gets no display
                // information and visibility is not checked.
                var table = Table as ITable ?? Table.AttributeTable;
                var tableFields = table.Fields;
                var fields = fieldsToExport;
                var source = fields != null
                    ? fields.Select(tableFields.FindField).Where(fieldIndex => fieldIndex >= 0)
                    : Enumerable.Range(0, tableFields.FieldCount);
                foreach (var fieldIndex in source)
                {
                    var info = new FieldInfo(tableFields.get_Field(fieldIndex));
                    info.Index = fieldIndex;
                    yield return info;
                }
            }
        }

        /// <summary>
        /// The cursor creator's first argument is passed as null, and count receives the row count
        /// it reports through its out parameter.
        /// </summary>
        public ICursor CreateCursor(IQueryFilter queryFilter, bool recycling, out int count)
        {
            return new SelectionInputCursorCreator()
            {
                Table = Table,
                Filter = queryFilter,
                UseSelection = UseSelectionIfAny,
                Recycling = recycling
            }.CreateCursor(null, out count);
        }
    }
}
