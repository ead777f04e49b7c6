// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.FieldClass): a plain class written from the suite's calls; no GIS engine. Keeps what is set.
using System;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geodatabase
{
    public class FieldClass : IFieldEdit, IModelInfo, IClone, IGPValue, IFieldEdit2
    {
        public string Name_2 { set { Name = value; } }
        public string AliasName_2 { set { AliasName = value; } }
        public IClone Clone() => (IClone)MemberwiseClone();
        public string Name { get; set; }
        public string AliasName { get; set; }
        public esriFieldType Type { get; set; }
        public bool Required { get; set; }
        public bool Editable { get; set; }
        public bool IsNullable { get; set; }
        public object DefaultValue { get; set; }
        public int Length { get; set; }
        public int Precision { get; set; }
        public int Scale { get; set; }
        public IDomain Domain { get; set; }
        public bool DomainFixed { get; set; }
        public IGeometryDef GeometryDef { get; set; }
        public string ModelName { get; set; }
        public bool IsEqual(IClone other) { return default; }

        public bool IsIdentical(IClone other) => ReferenceEquals(this, other);
        public void Assign(IClone src) { }

        public IGPDataType DataType { get; set; }
        public void Empty() { }
        public bool IsEmpty() { return default(bool); }
        public string GetAsText() { return default(string); }
        public IGPMessage SetAsText(string text) { return default(IGPMessage); }

        public IRasterDef RasterDef { get; set; }
    }
}
