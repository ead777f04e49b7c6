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
    public sealed class MemoryTable : ITable, IFeatureClass, IAttributeTable, IDataset, IWorkspace, IWorkspaceEdit2
    {
        private readonly FieldsClass _fields = new FieldsClass();
        public readonly List<MemoryRow> Rows = new List<MemoryRow>();
        public bool? Saved;

        public MemoryTable(params IField[] fields)
        {
            foreach (var field in fields) _fields.AddField(field);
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
        public ICursor Search(IQueryFilter queryFilter, bool recycling) => new MemoryCursor(this, Rows.ToList());
        public IRowBuffer CreateRowBuffer() => new MemoryRow(this);
        public ICursor Insert(bool useBuffering) => new MemoryCursor(this, null);
        public string ShapeFieldName => Enumerable.Range(0, _fields.FieldCount).Select(i => _fields.get_Field(i)).FirstOrDefault(f => f.Type == esriFieldType.esriFieldTypeGeometry)?.Name ?? "";
        public esriGeometryType ShapeType => esriGeometryType.esriGeometryPoint;
        public IWorkspace Workspace => this;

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

        public string OIDFieldName => throw new NotSupportedException();
        public bool HasOID => throw new NotSupportedException();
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
        public ISelectionSet Select(IQueryFilter queryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer) => throw new NotSupportedException();
        IFeatureCursor IFeatureClass.Search(IQueryFilter filter, bool recycling) => throw new NotSupportedException();
        public string Name => throw new NotSupportedException();
        public string BrowseName { get; set; }
        esriDatasetType IDataset.Type => throw new NotSupportedException();
        public IEnumDataset Subsets => throw new NotSupportedException();
        public IPropertySet PropertySet => throw new NotSupportedException();
        public IName FullName => throw new NotSupportedException();
        public bool CanDelete() => throw new NotSupportedException();
        public void Delete() => throw new NotSupportedException();
        public string PathName => throw new NotSupportedException();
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
        IRow ITable.GetRow(int OID) => throw new NotSupportedException();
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
        bool IFeature.HasOID { get => throw new NotSupportedException(); }
        bool IObject.HasOID { get => throw new NotSupportedException(); }
        bool IRow.HasOID { get => throw new NotSupportedException(); }
        esriFeatureType IFeature.FeatureType { get => throw new NotSupportedException(); }
        int IFeature.OID { get => throw new NotSupportedException(); }
        int IObject.OID { get => throw new NotSupportedException(); }
        int IRow.OID { get => throw new NotSupportedException(); }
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
