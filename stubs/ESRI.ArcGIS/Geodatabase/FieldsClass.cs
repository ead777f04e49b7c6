// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.FieldsClass): a plain class written from the suite's calls; no GIS engine. Holds the fields that are added; finds them by name.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public class FieldsClass : IFieldsEdit, IFields2, IClone
    {
        private readonly List<IField> _fields = new List<IField>();

        public int FieldCount => _fields.Count;
        public IndexedProperty<int, IField> Field => new IndexedProperty<int, IField>(get_Field, set_Field);
        public IField get_Field(int Index) => _fields[Index];
        public void set_Field(int Index, IField Field) => _fields[Index] = Field;
        public void AddField(IField Field) => _fields.Add(Field);
        public int FindField(string Name) => _fields.FindIndex(f => string.Equals(f.Name, Name, StringComparison.OrdinalIgnoreCase));
        public void FindFieldIgnoreQualification(ISQLSyntax sqlSyntax, string Name, out int Index) { Index = FindField(Name); }
        public IClone Clone()
        {
            var clone = new FieldsClass();
            clone._fields.AddRange(_fields);
            return clone;
        }
        public bool IsEqual(IClone other) { return default; }

        public int FindFieldByAliasName(string Name) => _fields.FindIndex(f => f.AliasName == Name);
        public bool IsIdentical(IClone other) => ReferenceEquals(this, other);
        public void Assign(IClone src) { }
    }
}
