/*
 * Describes how rows move from a source table to an output table, and opens the input cursor that
 * reads the source. TableTransformationInfo holds both tables, a mapping whose entry i is the
 * source field index feeding output field i, and an optional map from source names to adjusted
 * output names. From these it answers which output field a source field lands in. The cursor
 * creators return a cursor and its row count for one table, with the table's definition query
 * folded into the filter.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Properties;

namespace SoldeVik.Common.Converters
{
    public class TableTransformationInfo
    {
        readonly System.Collections.Generic.IList<int> _fieldMapping;
        readonly System.Collections.Generic.IDictionary<string, string> _changedFields;
        private ITable _sourceTable;
        private ITable _outputTable;

        /// <summary>
        /// Throws when either table or its field set is missing, or when the mapping has more
        /// entries than the output table has fields, since entry i addresses output field i.
        /// changedFields may be null.
        /// </summary>
        public TableTransformationInfo(ITable srcTable, ITable outTable, System.Collections.Generic.IList<int> fieldMapping, System.Collections.Generic.IDictionary<string, string> changedFields=null)
        {
            _changedFields = changedFields;

            SourceTable = srcTable;
            OutputTable = outTable;
            _fieldMapping = fieldMapping;
            if ((SourceTable == null) || (SourceTable.Fields == null) || (OutputTable == null) || (OutputTable.Fields == null))
            {
                throw new System.Exception(Resources.CannotPerformFeatureClassConversionTo);
            }
            if (OutputTable.Fields.FieldCount < fieldMapping.Count)
            {
                throw new System.Exception(Resources.CannotPerformFeatureClassConversionTo);
            }
        }

        public ITable SourceTable { get { return _sourceTable; } private set { _sourceTable = value; } }
        public ITable OutputTable { get { return _outputTable; } private set { _outputTable = value; } }
        public IFields SourceFields { get { return SourceTable.Fields; } }
        public IFields OutputFields { get { return OutputTable.Fields; } }

        /// <summary>
        /// Returns output field calculated based on source.
        /// If the source field was adjusted than the adjusted field name is returned.
        /// </summary>
        public string FindOutputField(string srcFieldName)
        {
            IFields fields = SourceFields;
            int count = fields.FieldCount;
            // Walks output positions in order and returns on the first match. Example: with
            // mapping [2, -1, 0] and source field 2 named NAME, asking for NAME returns the name
            // of output field 0; entry -1 is skipped because it has no source field.
            for (int i = 0; i < _fieldMapping.Count; i++)
            {
                int index = _fieldMapping[i];
                if (index >= 0 && index < count)
                {
                    IField srcField = fields.Field[index];
                    if (srcField != null)
                    {
                        // An exact, case-sensitive match on the original source name returns the
                        // name of the output field at this position.
                        if (srcFieldName == srcField.Name)
                            return OutputFields.Field[i].Name;

                        string outFieldName;
                        // Otherwise, if this source field was renamed, a case-insensitive match
                        // against the adjusted name returns that adjusted name.
                        if (_changedFields != null && _changedFields.TryGetValue(srcField.Name, out outFieldName))
                        {
                            if (string.Equals(srcFieldName, outFieldName, System.StringComparison.InvariantCultureIgnoreCase))
                                return outFieldName;
                        }

                    }
                }
            }
            // An empty string means no mapped source field matched.
            return "";
        }

        /// <summary>
        /// True as soon as any source field's output name differs from its own name, including a
        /// field with no mapping, which gets an empty name back.
        /// </summary>
        public bool IsAdjustmentRequired()
        {
            int count = SourceFields.FieldCount;
            for (int i = 0; i < count; i++)
            {
                IField srcField = SourceFields.get_Field(i);
                if (null != srcField)
                {
                    if (FindOutputField(srcField.Name) != srcField.Name)
                        return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Base for objects that open a cursor on an attribute table with an optional filter;
    /// CreateCursor also reports the row count.
    /// </summary>
    public abstract class InputCursorCreator
    {
        public abstract IAttributeTable Table { get; set; }
        public abstract IQueryFilter Filter { get; set; }
        /// <summary>
        /// False unless set, for implementers that do not override it.
        /// </summary>
        public virtual bool Recycling { get; set; }

        public abstract ESRI.ArcGIS.Geodatabase.ICursor CreateCursor(TrackCancelHelper tracker, out int count);
    }

    public class SimpleInputCursorCreator : InputCursorCreator
    {
        private IAttributeTable _table;
        private IQueryFilter _filter;

        public override IAttributeTable Table
        {
            get { return _table; }
            set { _table = value; }
        }

        public override IQueryFilter Filter
        {
            get { return _filter; }
            set { _filter = value; }
        }

        /// <summary>
        /// Table must also be an ITable, since both the count and the search cast to it.
        /// </summary>
        public override ESRI.ArcGIS.Geodatabase.ICursor CreateCursor(TrackCancelHelper tracker, out int count)
        {
            // When the table has a definition query, it is ANDed into the filter: where clause A=1
            // and definition B=2 give "( A=1 ) AND B=2". Filter is changed in place, and a new
            // QueryFilter is created if none was set.
            if (Table is ITableDefinition tableDefinition)
            {
                string defQuery = tableDefinition.DefinitionExpression;
                if (!string.IsNullOrEmpty(defQuery))
                {
                    if (Filter == null)
                    {
                        Filter = new QueryFilter();
                    }
                    string whereClause = Filter.WhereClause;
                    if (!string.IsNullOrEmpty(whereClause))
                    {
                        defQuery = "( " + whereClause + " ) AND " + defQuery;
                    }
                    Filter.WhereClause = defQuery;
                }
            }
            // Counts with the same filter later passed to Search, so the count and the cursor use
            // one condition.
            count = ((ITable)Table).RowCount(Filter);
            // A non-recycling cursor gives a separate row object on each fetch; a recycling one reuses one.
            return ((ITable)Table).Search(Filter, Recycling);
        }
    }
}
