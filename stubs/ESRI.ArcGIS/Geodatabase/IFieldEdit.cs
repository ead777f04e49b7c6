// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IFieldEdit): a plain interface written from the suite's calls; no GIS engine.
using System;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IFieldEdit : IField
    {
        new string Name { get; set; }
        new string AliasName { get; set; }
        new esriFieldType Type { get; set; }
        new bool Required { get; set; }
        new bool Editable { get; set; }
        new bool IsNullable { get; set; }
        new object DefaultValue { get; set; }
        new int Length { get; set; }
        new int Precision { get; set; }
        new int Scale { get; set; }
        new IDomain Domain { get; set; }
        new bool DomainFixed { get; set; }
        new IGeometryDef GeometryDef { get; set; }
        string Name_2 { set; }
        string AliasName_2 { set; }
    }
}
