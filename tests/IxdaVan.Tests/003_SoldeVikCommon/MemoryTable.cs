using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan.Tests.SoldeVikCommon
{
    /// <summary>
    /// Test data in the host's place: a table (or feature class, when it has a shape field) held in memory, in a
    /// workspace of its own that records its edit session. It plays a layer too, handing itself as its attribute table.
    /// </summary>
    public sealed class MemoryTable : ITable, IFeatureClass, IAttributeTable, IDataset, IWorkspace, IWorkspaceEdit2, IRelationshipClassCollection, ITableFields, ITableSelection
    {
        private readonly FieldsClass _fields = new FieldsClass();
        public readonly List<MemoryRow> Rows = new List<MemoryRow>();
        public bool? Saved;

        public MemoryTable(params IField[] fields)
        {
            foreach (var field in fields) _fields.AddField(field);
            Infos = fields.Select(f => new Info { Alias = f.Name, Visible = true }).ToArray();
        }

        public static IField Field(string name, esriFieldType type = esriFieldType.esriFieldTypeString, bool editable = true)
        {
            return new FieldClass { Name = name, Type = type, Editable = editable, GeometryDef = type == esriFieldType.esriFieldTypeGeometry ? new GeometryDefClass() : null };
        }

        public MemoryTable Add(params object[] values)
        {
            var row = new MemoryRow(this);
            Array.Copy(values, row.Values, values.Length);
            Rows.Add(row);
            return this;
        }

        public IFields Fields => _fields;
        public int FindField(string name) => _fields.FindField(name);
        public ITable AttributeTable => this;
        public int RowCount(IQueryFilter queryFilter) => Rows.Count;
        public ICursor Search(IQueryFilter queryFilter, bool recycling) => new MemoryCursor(this, Rows.Where(r => Matches(r, queryFilter?.WhereClause)).ToList());

        /// <summary>Only a "FIELD = value" clause is read; no clause keeps every row.</summary>
        private bool Matches(MemoryRow row, string where)
        {
            var parts = string.IsNullOrEmpty(where) ? null : where.Split('=');
            return parts == null || Convert.ToString(row.Values[FindField(parts[0].Trim())]) == parts[1].Trim();
        }
        public IRowBuffer CreateRowBuffer() => new MemoryRow(this);
        public ICursor Insert(bool useBuffering) => new MemoryCursor(this, null);
        public string ShapeFieldName => Enumerable.Range(0, _fields.FieldCount).Select(i => _fields.get_Field(i)).FirstOrDefault(f => f.Type == esriFieldType.esriFieldTypeGeometry)?.Name ?? "";
        public esriGeometryType ShapeType => esriGeometryType.esriGeometryPoint;
        public IWorkspace Workspace => this;
        IEnumRelationshipClass IRelationshipClassCollection.RelationshipClasses => null;
        public readonly Info[] Infos;
        private ISelectionSet _selection;
        public ISelectionSet SelectionSet { get => _selection ?? (_selection = new MemorySelection(this, new List<int>())); set => _selection = value; }
        public void Clear() => _selection = null;
        public void SelectRows(IQueryFilter filter, esriSelectionResultEnum method, bool justOne) => throw new NotSupportedException();
        public int FieldCount => _fields.FieldCount;
        public IField get_Field(int index) => _fields.get_Field(index);
        public IFieldInfo get_FieldInfo(int index) => Infos[index];
        IndexedProperty<int, IField> ILayerFields.Field => throw new NotSupportedException();
        IndexedProperty<int, IFieldInfo> ILayerFields.FieldInfo => throw new NotSupportedException();
        IndexedProperty<int, IField> ITableFields.Field => throw new NotSupportedException();
        IndexedProperty<int, IFieldInfo> ITableFields.FieldInfo => throw new NotSupportedException();

        /// <summary>How the table shows a field.</summary>
        public sealed class Info : IFieldInfo3, IFieldInfo2
        {
            public string Alias { get; set; }
            public bool Visible { get; set; }
            public bool Readonly { get; set; }
            public INumberFormat NumberFormat { get; set; }
            public string AsString(object value) => Convert.ToString(value);
        }

        private bool _editing;
        public bool IsInEditOperation { get; private set; }
        public bool IsBeingEdited() => _editing;
        public void StartEditing(bool withUndoRedo) => _editing = true;
        public void StartEditOperation() => IsInEditOperation = true;
        public void StopEditOperation() => IsInEditOperation = false;
        public void AbortEditOperation() => IsInEditOperation = false;
        public void StopEditing(bool saveEdits) { _editing = false; Saved = saveEdits; }
        public void EnableUndoRedo() { }
        public void DisableUndoRedo() { }

        public string OIDFieldName => Enumerable.Range(0, _fields.FieldCount).Select(i => _fields.get_Field(i)).FirstOrDefault(f => f.Type == esriFieldType.esriFieldTypeOID)?.Name ?? "";
        public bool HasOID => OIDFieldName.Length > 0;
        public IIndexes Indexes => throw new NotSupportedException();
        public void AddField(IField field) => throw new NotSupportedException();
        public void DeleteField(IField field) => throw new NotSupportedException();
        public void AddIndex(IIndex index) => throw new NotSupportedException();
        public string AliasName => throw new NotSupportedException();
        public IndexedProperty<esriRelRole, IEnumRelationshipClass> RelationshipClasses => throw new NotSupportedException();
        public esriFeatureType FeatureType => throw new NotSupportedException();
        public IFeatureDataset FeatureDataset => throw new NotSupportedException();
        public object Extension => throw new NotSupportedException();
        public IFeature CreateFeature() => throw new NotSupportedException();
        public int FeatureCount(IQueryFilter queryFilter) => throw new NotSupportedException();
        public IFeature GetFeature(int ID) => throw new NotSupportedException();
        public ISelectionSet Select(IQueryFilter queryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer) =>
            new MemorySelection(this, selOption == esriSelectionOption.esriSelectionOptionEmpty ? new List<int>() : Rows.Select(r => r.OID).ToList());
        IFeatureCursor IFeatureClass.Search(IQueryFilter filter, bool recycling) => throw new NotSupportedException();
        public string Name { get; set; } = "table";
        public string BrowseName { get; set; }
        esriDatasetType IDataset.Type => throw new NotSupportedException();
        public IEnumDataset Subsets => throw new NotSupportedException();
        public IPropertySet PropertySet => throw new NotSupportedException();
        public IName FullName => throw new NotSupportedException();
        public bool CanDelete() => throw new NotSupportedException();
        public void Delete() => throw new NotSupportedException();
        public string PathName { get; set; } = "memory";
        esriWorkspaceType IWorkspace.Type => throw new NotSupportedException();
        public IPropertySet ConnectionProperties => throw new NotSupportedException();
        public IWorkspaceFactory WorkspaceFactory => throw new NotSupportedException();
        public IndexedProperty<esriDatasetType, IEnumDatasetName> DatasetNames => throw new NotSupportedException();
        public IEnumDatasetName get_DatasetNames(esriDatasetType datasetType) => throw new NotSupportedException();
        public IndexedProperty<esriDatasetType, IEnumDataset> Datasets => throw new NotSupportedException();
        public bool Exists() => throw new NotSupportedException();
        ICursor ITable.GetRows(object oids, bool Recycling) => throw new NotSupportedException();
        ICursor ITable.Update(IQueryFilter QueryFilter, bool Recycling) => throw new NotSupportedException();
        IPropertySet ITable.ExtensionProperties { get => throw new NotSupportedException(); }
        IRow ITable.CreateRow() => throw new NotSupportedException();
        public IRow GetRow(int OID) => Rows.First(r => r.OID == OID);
        UID ITable.CLSID { get => throw new NotSupportedException(); }
        UID ITable.EXTCLSID { get => throw new NotSupportedException(); }
        bool IWorkspace.IsDirectory() => throw new NotSupportedException();
        bool IWorkspace.NameExists(esriDatasetType Type, string Name) => throw new NotSupportedException();
        string IWorkspace.GetQualifiedDatasetName(string Name) => throw new NotSupportedException();
        void ITable.DeleteIndex(IIndex Index) => throw new NotSupportedException();
        void ITable.DeleteSearchedRows(IQueryFilter QueryFilter) => throw new NotSupportedException();
        void ITable.UpdateSearchedRows(IQueryFilter QueryFilter, IRowBuffer buffer) => throw new NotSupportedException();
        void IWorkspace.ExecuteSQL(string sqlStmt) => throw new NotSupportedException();
        void IWorkspace.GetDatabaseAndUser(string Name, out string database, out string user) => throw new NotSupportedException();
    }

    public sealed class MemoryRow : IRow, IFeature, IFeatureBuffer
    {
        private readonly MemoryTable _table;
        public readonly object[] Values;

        public MemoryRow(MemoryTable table)
        {
            _table = table;
            Values = new object[table.Fields.FieldCount];
        }

        public IFields Fields => _table.Fields;
        public IndexedProperty<int, object> Value => new IndexedProperty<int, object>(i => Values[i], (i, v) => Values[i] = v);
        public IObjectClass Class => _table;
        private int ShapeIndex => _table.FindField(_table.ShapeFieldName);
        public IGeometry Shape { get => ShapeIndex < 0 ? null : Values[ShapeIndex] as IGeometry; set => Values[ShapeIndex] = value; }
        public IGeometry ShapeCopy => (IGeometry)(Shape as IClone)?.Clone();
        public void Store() { }
        IEnvelope IFeature.Extent { get => throw new NotSupportedException(); }
        ITable IFeature.Table { get => throw new NotSupportedException(); }
        ITable IObject.Table { get => throw new NotSupportedException(); }
        ITable IRow.Table { get => throw new NotSupportedException(); }
        public bool HasOID => _table.HasOID;
        esriFeatureType IFeature.FeatureType { get => throw new NotSupportedException(); }
        public int OID => Convert.ToInt32(Values[_table.FindField(_table.OIDFieldName)]);
        object IFeature.get_Value(int Index) => throw new NotSupportedException();
        object IObject.get_Value(int Index) => throw new NotSupportedException();
        object IRow.get_Value(int Index) => Values[Index];
        object IRowBuffer.get_Value(int Index) => throw new NotSupportedException();
        void IFeature.Delete() => throw new NotSupportedException();
        void IFeature.set_Value(int Index, object Value) => throw new NotSupportedException();
        void IObject.Delete() => throw new NotSupportedException();
        void IObject.set_Value(int Index, object Value) => throw new NotSupportedException();
        void IRow.Delete() => throw new NotSupportedException();
        void IRow.set_Value(int Index, object Value) => throw new NotSupportedException();
        void IRowBuffer.set_Value(int Index, object Value) => throw new NotSupportedException();
    }

    public sealed class MemoryCursor : ICursor
    {
        private readonly MemoryTable _table;
        private readonly Queue<MemoryRow> _rows;

        public MemoryCursor(MemoryTable table, IEnumerable<MemoryRow> rows)
        {
            _table = table;
            _rows = rows == null ? null : new Queue<MemoryRow>(rows);
        }

        public IRow NextRow() => _rows.Count == 0 ? null : _rows.Dequeue();

        public object InsertRow(IRowBuffer buffer)
        {
            _table.Add(((MemoryRow)buffer).Values);
            return _table.Rows.Count;
        }
        IFields ICursor.Fields { get => throw new NotSupportedException(); }
        int ICursor.FindField(string Name) => throw new NotSupportedException();
        void ICursor.DeleteRow() => throw new NotSupportedException();
        void ICursor.Flush() => throw new NotSupportedException();
        void ICursor.UpdateRow(IRow Row) => throw new NotSupportedException();
    }

    /// <summary>The ids of a table's rows that are selected.</summary>
    public sealed class MemorySelection : ISelectionSet, IEnumIDs
    {
        public readonly List<int> Ids;
        private int _next;
        public MemorySelection(MemoryTable table, List<int> ids) { Target = table; Ids = ids; }
        public ITable Target { get; }
        public int Count => Ids.Count;
        public IEnumIDs IDs => this;
        public int Next() => _next < Ids.Count ? Ids[_next++] : -1;
        public void Reset() => _next = 0;
        public void Add(int OID) => Ids.Add(OID);
        public void AddList(int Count, ref int OIDList) => throw new NotSupportedException();
        public void Search(IQueryFilter QueryFilter, bool Recycling, out ICursor Cursor) => throw new NotSupportedException();
        public void Combine(ISelectionSet otherSet, esriSetOperation setOp, out ISelectionSet resultSet) => throw new NotSupportedException();
        public ISelectionSet Select(IQueryFilter QueryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer) => throw new NotSupportedException();
        public void MakePermanent() { }
        public void Refresh() { }
    }

    /// <summary>Cancels the run after the given number of steps are let through.</summary>
    public sealed class CancelAfter : ITrackCancel
    {
        private int _left;
        public CancelAfter(int checks) { _left = checks; }
        public int CheckTime { get; set; }
        public IProgressor Progressor { get; set; }
        public void Cancel() => _left = 0;
        public bool Continue() => _left-- > 0;
    }
}
